using System;

namespace ArabicSupport {
    public class ArabicFixer {
        static public string Fix(string str) {

            return Fix(str, false, true);
        }
        /// <summary>
        /// With rtl false, the input is split on spaces. A word whose middle character has a
        /// lowercase form is kept as is, and runs of other words are fixed together. An empty word,
        /// as from two spaces in a row, joins the run.
        /// </summary>
        static public string Fix(string str, bool rtl) {
            if (rtl) {
                return Fix(str);
            }
            string[] stringArray = str.Split(' ');
            string result = string.Empty;

            string tempLTRstring = string.Empty;
            foreach (string item in stringArray ) {
                if (item.Length > 0 && char.IsLower(item.ToLower()[item.Length / 2])) {
                    // Words keep their input order, and the result ends with a space whenever the
                    // last word was kept as is.
                    result = result + Fix(tempLTRstring) + item + " ";
                    tempLTRstring = string.Empty;
                } else {
                    tempLTRstring = tempLTRstring + item + " ";
                }
            }
            if (tempLTRstring != string.Empty) {
                result += Fix(tempLTRstring);
            }

            return result;
        }

        /// <summary>
        /// Writes static options on ArabicFixerTool, so they stay in effect for every later call.
        /// </summary>
        static public string Fix(string str, bool showTashkeel, bool useHinduNumbers) {
            ArabicFixerTool.showTashkeel = showTashkeel;
            ArabicFixerTool.useHinduNumbers = useHinduNumbers;
            
			// Every line break becomes Environment.NewLine first, so each line is fixed on its own and
			// the lines are rejoined in order.
			if (str.Contains("\n")){
                str = str.Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
            }

            if (str.Contains(Environment.NewLine)) {
				string[] stringArray = str.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
                if (stringArray.Length == 0) {
                    return ArabicFixerTool.FixLine(str);
                } else {
                    if (stringArray.Length == 1) {
                        return ArabicFixerTool.FixLine(str);
                    } else {
                        string result = ArabicFixerTool.FixLine(stringArray[0]);
                        for (int i = 1; i < stringArray.Length; ++i) {
                            result += Environment.NewLine + ArabicFixerTool.FixLine(stringArray[i]);
                        }
                        return result;
                    }
                }

            } else {
                return ArabicFixerTool.FixLine(str);
            }
        }
        /// <summary>
        /// Only this overload sets combineTashkeel, so the value persists into later calls made
        /// through the other overloads.
        /// </summary>
        static public string Fix(string str, bool showTashkeel, bool combineTashkeel, bool useHinduNumbers) {
            ArabicFixerTool.combineTashkeel = combineTashkeel;
            return Fix(str, showTashkeel, useHinduNumbers); 
        }

    }
}
