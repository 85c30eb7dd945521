/*
 * Finds a picture for a token model id. It looks first among image files loaded once from a
 * CAPI/Images folder next to the assembly, then among the embedded TokenModels resources, and
 * finally falls back to the Unknown resource. GetTokenIcon turns that bitmap into an Icon and
 * releases the native icon handle it creates.
 */
using MelmeLin.Common.Localization;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace MelmeLin.Common.Tokens {
    public static class TokenModelResourceConverter {
        static Dictionary<string, Bitmap> _externalImages;

        static TokenModelResourceConverter() {
            _externalImages = new Dictionary<string, Bitmap>();
            // Scanned only once, in the static constructor, so files added later are not seen. A
            // file that fails to load as a bitmap is skipped.
            string path = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "CAPI", "Images");
            if (Directory.Exists(path)) {
                foreach (var item in Directory.EnumerateFiles(path)) {
                    try {
                        // Keyed by the upper-cased file name without extension, so Model-1.png
                        // becomes MODEL-1. A later file with the same base name replaces an
                        // earlier one.
                        _externalImages[Path.GetFileNameWithoutExtension(item).ToUpper()] = new Bitmap(item);
                    }
                    catch (Exception) {
                        continue;
                    }
                }
            }
        }

        public static Bitmap GetTokenImage(string tokenModelId) {
            if (string.IsNullOrEmpty(tokenModelId)) {
                return (Bitmap)TokenModels.ResourceManager.GetObject("Unknown");
            }
            Bitmap img = null;
            if (_externalImages.TryGetValue(tokenModelId.ToUpper(), out img)) {
                // Returns a copy, so the caller may dispose it without destroying the cached
                // image.
                return new Bitmap(img);
            }
            // Maps the id to a resource name: dashes become underscores, letters are upper-cased,
            // and an underscore is prefixed before a leading digit, so 3k-x becomes _3K_X.
            string value = tokenModelId.Replace('-', '_').ToUpper();
            if (char.IsDigit(value[0])) {
                value = "_" + value;
            }
            try {
                // A missing resource gives null, which falls back to Unknown. A resource of
                // another type makes the cast throw, and the catch also returns Unknown.
                return (Bitmap)TokenModels.ResourceManager.GetObject(value) ?? (Bitmap)TokenModels.ResourceManager.GetObject("Unknown");
            }
            catch {
                return (Bitmap)TokenModels.ResourceManager.GetObject("Unknown");
            }
        }

        public static Icon GetTokenIcon(string tokenModelId) {
            // Icon.FromHandle does not own hIcon, so the finally block destroys the handle after
            // Clone has produced the icon that is returned.
            using (Bitmap bitmap = GetTokenImage(tokenModelId)) {
                IntPtr hIcon = bitmap.GetHicon();
                try {
                    using (Icon icon = Icon.FromHandle(hIcon)) {
                        return (Icon)icon.Clone();
                    }
                }
                finally {
                    // Off Windows, Mono's System.Drawing gives no user32 icon handle to destroy.
                    if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                        DestroyIcon(hIcon);
                }
            }
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool DestroyIcon(IntPtr hIcon);
    }//public class TokenModelResourceConverter...
}
