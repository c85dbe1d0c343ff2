using System.Windows.Forms;
using MelvaTec.WebServices;
using System.Runtime.Serialization.Formatters.Binary;
using MelvaTec.Utilities;
using Microsoft.Win32;
using System.Text.RegularExpressions;

namespace MelvaTec.Utilities
{
    public static class Utilities
    {
        private static Regex parameterRegex;

        static Utilities()
        {
            // Matches "{name}" or "{name:format}". Both parts are lazy, so each placeholder ends
            // at its first closing brace. The lookarounds stop a doubled "}}" from closing a
            // placeholder. Example: "{time:t}" gives parname "time" and format "t".
            parameterRegex = new Regex(@"{(?<parname>.*?)(:(?<format>.*?))?(?<!})}(?!})", RegexOptions.Compiled);
        }

        /// <summary>
        /// Custom string.Format function that works on named parameters 
        /// rather than message element indexes
        /// Ie: NamedStringFormat("Hello, {name}, it's {time:t}!")
        /// </summary>
        /// <param name="input"></param>
        /// <param name="evaluator"></param>
        /// <returns></returns>
        public static string NamedStringFormat(string input, MatchEvaluator evaluator)
        {
            return "";
        }

        /// <summary>
        /// Says whether pre-release features should be enabled, 
        /// going by the .config file
        /// </summary>
        public static bool UsePreReleaseFeatures
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Says whether to hide debug-y menu items etc
        /// </summary>
        public static bool HideDebugUI
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Converts a bitmap to greyscale
        /// </summary>
        public static void MakeGrayscale(this System.Drawing.Bitmap original)
        {
        }
    }
}
