/*
 * Declares a pair of methods through which an implementer registers itself with translator view
 * models and unregisters from them.
 */
using System.Resources;
using AutoDataGrid.Properties;
using Interfaces;

namespace AutoDataGrid.ViewModels
{
	public interface TranslatorSingletonMember
	{
		void RegisterTo_BaseViewModelWithTranslatorSingletonPlain_TranslatorViewModels();
		void UnregisterFrom_BaseViewModelWithTranslatorSingletonPlain_TranslatorViewModels();
	}
}
