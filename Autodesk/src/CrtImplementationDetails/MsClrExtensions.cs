using System;

namespace CrtImplementationDetails
{
	/// <summary>
	/// Represents the exception that is thrown when a module's code is unable
	/// to run because it did not load correctly. 
	/// </summary>
	[Serializable]
	class ModuleLoadException : Exception
	{
		/// <summary>
		/// Represents a nested exception.
		/// </summary>
		public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

		/// <summary>
		/// Initializes a new instance of the <see cref="ModuleLoadException">ModuleLoadException class.</see>
		/// </summary>
		/// <param name="info">The info.</param>
		/// <param name="context">The context.</param>
		protected ModuleLoadException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{ }

		/// <summary>
		/// Initializes a new instance of the <see cref="ModuleLoadException">ModuleLoadException class.</see>
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="innerException">The inner exception.</param>
		public ModuleLoadException(string message, Exception innerException)
			: base(message, innerException)
		{ }

		/// <summary>
		/// Initializes a new instance of the <see cref="ModuleLoadException">ModuleLoadException class.</see>
		/// </summary>
		/// <param name="message">The message.</param>
		public ModuleLoadException(string message)
			: base(message)
		{ }
	}
	/// <summary>
	/// Represents the exception that is thrown when a module failed to load 
	/// and a further exception occurred while handling that failure.
	/// </summary>
	[Serializable]
	class ModuleLoadExceptionHandlerException : ModuleLoadException
	{
		/// <summary>
		/// Arguments are type, message, primary exception text, and nested exception text; empty
		/// strings take the place of missing parts.
		/// </summary>
		private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="ModuleLoadExceptionHandlerException">ModuleLoadExceptionHandlerException</see> class.
		/// </summary>
		/// <param name="info">The info.</param>
		/// <param name="context">The context.</param>
		protected ModuleLoadExceptionHandlerException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{

			// Restores the field written by GetObjectData; the key must match on both sides or
			// deserialization fails.
			NestedException = (Exception)info.GetValue("NestedException", typeof(Exception));
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ModuleLoadExceptionHandlerException">ModuleLoadExceptionHandlerException
		/// class.</see>
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="innerException">The inner exception.</param>
		/// <param name="nestedException">The exception thrown while handling the primary exception.</param>
		public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException)
			: base(message, innerException)
		{
			NestedException = nestedException;
		}

		/// <summary>
		/// Gets or sets the nested exception.
		/// </summary>
		/// <value>The nested exception.</value>
		public Exception NestedException { get; set; }

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			// Null message or exceptions print as empty sections rather than throwing.
			return String.Format(formatString,
								 GetType(),
								 Message ?? String.Empty,
								 InnerException == null
									 ? String.Empty
									 : InnerException.ToString() ?? String.Empty,
								 NestedException == null
									 ? String.Empty
									 : NestedException.ToString() ?? String.Empty);
		}

		/// <summary>
		/// Sets the with the parameter name and additional exception information.
		/// </summary>
		/// <param name="info">The <see cref="System.Runtime.Serialization.SerializationInfo"/> to populate with data.</param>
		/// <param name="context">The destination (see
		/// <see cref="System.Runtime.Serialization.StreamingContext"/>) for this serialization.</param>
		[System.Security.SecurityCritical]
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			base.GetObjectData(info, context);
			// Stored so the nested exception survives serialization; the serialization constructor
			// reads it back under the same key.
			info.AddValue("NestedException", NestedException, typeof(Exception));
		}
	}
	/// <summary>
	/// Maintains a stack of handlers that are called when the application
	/// domain unloads or the process exits.
	/// </summary>
	internal class ModuleUninitializer :
		  System.Collections.Stack // Not thread-safe
	{
		/// <summary>
		/// Lock for synchronization.
		/// </summary>
		private static object @lock = new object();

		/// <summary>
		/// Singleton referencer
		/// </summary>
		internal static ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();

		/// <summary>
		/// Initializes a new instance of the <see cref="ModuleUninitializer"/> class.
		/// </summary>
		[System.Security.SecuritySafeCritical] 
		ModuleUninitializer()
		{
			// One handler serves both events, so the registered handlers can run during domain
			// unload and again at process exit.
			EventHandler handler = new EventHandler(SingletonDomainUnload);
			AppDomain.CurrentDomain.DomainUnload += handler;
			AppDomain.CurrentDomain.ProcessExit += handler;
		}

		/// <summary>
		/// Singleton Domain unload method.
		/// </summary>
		/// <param name="source">The source.</param>
		/// <param name="arguments">The arguments.</param>
		[System.Security.SecurityCritical]
		[System.Runtime.ConstrainedExecution.PrePrepareMethod]
		void SingletonDomainUnload(object source, EventArgs arguments)
		{
			// Enumerating a Stack yields the most recently added handler first, so modules are
			// torn down in reverse order of registration. A handler that throws stops the ones
			// after it.
			lock(@lock)
				foreach(EventHandler handler in this)
					handler(source, arguments);
		}

		/// <summary>
		/// Adds the unload handler to the stack of event handlers.
		/// </summary>
		/// <param name="handler">The handler.</param>
		[System.Security.SecuritySafeCritical]
		internal void AddHandler(EventHandler handler)
		{
			// Prepares the delegate ahead of time so it can be called during unload without
			// needing compilation at that point.
			System.Runtime.CompilerServices.RuntimeHelpers.PrepareDelegate(handler);

			// The lock also keeps a handler from being pushed while unload is enumerating the
			// stack, which would make the enumeration fail.
			lock(@lock)
				Push(handler);
		}
	}
}
