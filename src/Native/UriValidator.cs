/*
 * Throws ResourceNotFoundException for an absolute file URI whose local file does not exist; other
 * URIs, including null, pass.
 */
namespace DevExpress.Xpf.SpellChecker.Native {
	using System;
	using System.IO;
	internal static class UriValidator {
		public static void Validate(Uri uri) {
			if(uri != null && uri.IsAbsoluteUri && uri.IsFile && !File.Exists(uri.LocalPath))
				RaiseResourceNotFoundException(uri);
		}
		public static void RaiseResourceNotFoundException(Uri uri) {
			throw new ResourceNotFoundException(uri);
		}
	}
}
