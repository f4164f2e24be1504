// Stands in for the third-party Arabic shaping library (ArabicSupport.ArabicFixerTool) that the game's ArabicFixer.cs calls, written here from its callers.
using System.Collections.Generic;
using System.Text;

namespace ArabicSupport {
    public class ArabicFixerTool {
        public static bool showTashkeel = true;
        public static bool useHinduNumbers = false;
        public static bool combineTashkeel = true;

        // letter -> { first presentation form (isolated), number of forms: 1, 2 (isolated, final) or 4 (+ initial, medial) }
        static readonly Dictionary<char, int[]> forms = BuildForms();
        const string Mirrors = "()[]{}<>";

        static Dictionary<char, int[]> BuildForms() {
            var d = new Dictionary<char, int[]>();
            d['\u0621'] = new[] { 0xFE80, 1 };
            const string twoForms = "\u0622\u0623\u0624\u0625\u0627\u0629\u062F\u0630\u0631\u0632\u0648\u0649";
            int glyph = 0xFE81;
            for (char c = '\u0622'; c <= '\u064A'; c++) {
                if (c > '\u063A' && c < '\u0641') continue;
                int n = twoForms.IndexOf(c) >= 0 ? 2 : 4;
                d[c] = new[] { glyph, n };
                glyph += n;
            }
            int[] extra = { 0x067E, 0xFB56, 4, 0x0686, 0xFB7A, 4, 0x0698, 0xFB8A, 2, 0x06A9, 0xFB8E, 4, 0x06AF, 0xFB92, 4, 0x06CC, 0xFBFC, 4 };
            for (int i = 0; i < extra.Length; i += 3) d[(char)extra[i]] = new[] { extra[i + 1], extra[i + 2] };
            return d;
        }

        static bool IsTashkeel(char c) {
            return (c >= '\u064B' && c <= '\u0652') || c == '\u0670' || (c >= '\uFC5E' && c <= '\uFC62');
        }

        // Joins to the following letter (tatweel joins both ways).
        static bool JoinsForward(char c) {
            int[] f;
            return c == '\u0640' || (forms.TryGetValue(c, out f) && f[1] == 4);
        }

        static bool JoinsBackward(char c) {
            int[] f;
            return c == '\u0640' || (forms.TryGetValue(c, out f) && f[1] > 1);
        }

        static int Skip(string s, int i, int step) {
            while (i >= 0 && i < s.Length && IsTashkeel(s[i])) i += step;
            return i;
        }

        static bool IsRtl(char c) {
            return (c >= '\u0590' && c <= '\u08FF' && !char.IsDigit(c)) || (c >= '\uFB1D' && c <= '\uFDFF') || (c >= '\uFE70' && c <= '\uFEFF');
        }

        static bool IsLtr(char c) {
            return !IsRtl(c) && char.IsLetterOrDigit(c);
        }

        public static string FixLine(string str) {
            bool arabic = false;
            foreach (char c in str) if (c >= '\u0600' && c <= '\u06FF') { arabic = true; break; }
            if (!arabic) return str;

            // Tashkeel and digits.
            var pre = new StringBuilder();
            for (int i = 0; i < str.Length; i++) {
                char c = str[i];
                if (IsTashkeel(c)) {
                    if (!showTashkeel) continue;
                    if (combineTashkeel && i + 1 < str.Length) {
                        char other = c == '\u0651' ? str[i + 1] : str[i + 1] == '\u0651' ? c : '\0';
                        int k = "\u064C\u064D\u064E\u064F\u0650".IndexOf(other);
                        if (other != '\0' && k >= 0) { pre.Append((char)(0xFC5E + k)); i++; continue; }
                    }
                } else if (useHinduNumbers && c >= '0' && c <= '9') {
                    c = (char)(c - '0' + 0x0660);
                }
                pre.Append(c);
            }
            string s = pre.ToString();

            // Contextual forms and lam-alef.
            var shaped = new StringBuilder();
            for (int i = 0; i < s.Length; i++) {
                char c = s[i];
                int[] f;
                if (!forms.TryGetValue(c, out f)) { shaped.Append(c); continue; }
                int p = Skip(s, i - 1, -1), n = Skip(s, i + 1, 1);
                bool prev = p >= 0 && JoinsForward(s[p]);
                bool next = n < s.Length && JoinsBackward(s[n]);
                if (c == '\u0644' && n < s.Length) {
                    int a = "\u0622\u0623\u0625\u0627".IndexOf(s[n]);
                    if (a >= 0) {
                        shaped.Append((char)(0xFEF5 + 2 * a + (prev ? 1 : 0)));
                        shaped.Append(s, i + 1, n - i - 1);
                        i = n;
                        continue;
                    }
                }
                int form = 0;
                if (f[1] > 1 && prev) form = 1;
                if (f[1] == 4 && next) form = prev ? 3 : 2;
                shaped.Append((char)(f[0] + form));
            }
            s = shaped.ToString();

            // Visual order: reverse, keeping runs of Latin letters and digits left to right.
            var result = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++) {
                char c = s[i];
                if (IsLtr(c)) {
                    int last = i, open = 0;
                    for (int j = i; j < s.Length && !IsRtl(s[j]); j++) if (IsLtr(s[j])) last = j;
                    for (int j = i; j <= last; j++) {
                        int m = Mirrors.IndexOf(s[j]);
                        if (m >= 0) open += (m & 1) == 0 ? 1 : open > 0 ? -1 : 0;
                    }
                    // Closing brackets right after the run close brackets opened inside it.
                    for (; open > 0 && last + 1 < s.Length && ")]}>".IndexOf(s[last + 1]) >= 0; open--) last++;
                    result.Insert(0, s.Substring(i, last - i + 1));
                    i = last;
                } else {
                    // A letter keeps its tashkeel after it.
                    int end = i + 1;
                    while (end < s.Length && IsTashkeel(s[end])) end++;
                    int m = Mirrors.IndexOf(c);
                    result.Insert(0, s.Substring(i + 1, end - i - 1)).Insert(0, m >= 0 ? Mirrors[m ^ 1] : c);
                    i = end - 1;
                }
            }
            return result.ToString();
        }
    }
}
