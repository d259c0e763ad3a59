// Stand-in for the host's sign-in service: where the signed-in sessions are kept and how a request is signed,
// shared by the sign-in stand-in (compiled into 005's assembly) and the local energy service, which checks it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

internal static class SignInSession
{
    /// <summary>The folder of session files (name: token; text: user, newline, secret).</summary>
    internal static string Folder
    {
        get
        {
            var folder = Environment.GetEnvironmentVariable("HOST_SIGNIN_DIR");
            return string.IsNullOrEmpty(folder) ? Path.Combine(Path.GetTempPath(), "host-signin") : folder;
        }
    }

    /// <summary>HMAC-SHA1, keyed with the session's secret, of METHOD&amp;address&amp;the sorted pairs.</summary>
    internal static string Signature(string method, string address, IEnumerable<string> pairs, string secret)
    {
        var text = method + "&" + Uri.EscapeDataString(address) + "&" + Uri.EscapeDataString(string.Join("&", pairs.OrderBy(p => p, StringComparer.Ordinal)));
        using (var hmac = new HMACSHA1(Encoding.UTF8.GetBytes("&" + Uri.EscapeDataString(secret))))
            return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(text)));
    }
}
