// Stand-in for DOTween (not its code): StringPlugin, the typing of a DOText tween (end text revealed character by character).
using System;
using System.Collections.Generic;
using System.Text;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening.Plugins
{
    internal static class StringPlugin
    {
        // The first round(visible * t) characters of end, then what is left of start past them.
        // A rich-text tag (from '<' to the next '>') is copied whole, and tags still open are closed.
        internal static string Evaluate(StringOptions options, string start, string end, float t)
        {
            start = start ?? string.Empty;
            int visible = 0;
            for (int i = 0; i < end.Length; i++)
            {
                if (options.richTextEnabled && TagEnd(end, i) is int e) i = e;
                else visible++;
            }
            int n = (int)(visible * Math.Clamp(t, 0f, 1f) + 0.5f);
            if (n >= visible) return end;
            StringBuilder sb = new StringBuilder();
            Stack<string> open = new Stack<string>();
            for (int i = 0, shown = 0; i < end.Length && shown < n; i++)
            {
                if (options.richTextEnabled && TagEnd(end, i) is int e)
                {
                    string tag = end.Substring(i, e - i + 1);
                    if (tag.StartsWith("</")) { if (open.Count > 0) open.Pop(); }
                    else open.Push(tag.Substring(1, tag.Length - 2).Split('=', ' ')[0]);
                    sb.Append(tag);
                    i = e;
                    continue;
                }
                sb.Append(end[i]);
                shown++;
            }
            while (open.Count > 0) sb.Append("</").Append(open.Pop()).Append('>');
            if (start.Length > n) sb.Append(start, n, start.Length - n);
            return sb.ToString();
        }

        static int? TagEnd(string s, int i)
        {
            if (s[i] != '<') return null;
            int e = s.IndexOf('>', i + 1);
            return e < 0 ? (int?)null : e;
        }
    }
}
