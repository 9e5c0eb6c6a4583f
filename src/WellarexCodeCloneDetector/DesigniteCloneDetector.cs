/*
 * Finds duplicated blocks of normalised source lines across several texts, and counts the original
 * lines those blocks cover. setData is called once per text before getClones. It strips all
 * whitespace, drops lines that are only braces, parentheses, semicolons and commas, and records
 * the original number of each kept line. getClones indexes every window of minLines kept lines. It
 * then grows each shared window into the longest block on which all its places agree, and marks
 * the used lines as covered so later matches cannot reuse them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using SourceModel;

namespace WellarexCodeCloneDetector
{
    public class Clone
    {
        /// <summary>
        /// The type passed to setData for the text; it stays null when the caller passes null, as
        /// the tests do.
        /// </summary>
        public SM_Type typeObj;
        // lines within the text given to setData, counted from 1
        public int StartLineNumber;
        public int EndLineNumber;
    }

    // The clones of one duplicated block.
    public class CloneSet
    {
        public List<Clone> clonesets = new List<Clone>();
        public bool isProcessed;
    }

    public class DuplicateLineCounter
    {
        public double count(List<CloneSet> cloneSetList)
        {
            double lines = 0;
            foreach (CloneSet cloneSet in cloneSetList)
            {
                foreach (Clone clone in cloneSet.clonesets)
                {
                    if (clone != null)
                        lines += clone.EndLineNumber - clone.StartLineNumber + 1;
                }
            }
            return lines;
        }
    }

    // Finds blocks of at least minLines lines (whitespace, blank lines and lines of bare punctuation aside)
    // that stand in two or more places of the texts given.
    public class DesigniteCloneDetector
    {
        private int _minLines;
        /// <summary>
        /// Three parallel lists, indexed by the order in which setData was called: the owning type,
        /// the kept lines, and their original line numbers.
        /// </summary>
        private List<SM_Type> _types = new List<SM_Type>();
        private List<List<string>> _lines = new List<List<string>>();
        private List<List<int>> _lineNumbers = new List<List<int>>();

        public DesigniteCloneDetector(int minLines)
        {
            _minLines = minLines;
        }

        public void setData(SM_Type type, string sourceText, ref int id)
        {
            List<string> lines = new List<string>();
            List<int> lineNumbers = new List<int>();
            // Splitting on '\n' alone is enough, because the whitespace removal below also strips
            // any '\r'.
            string[] textLines = sourceText.Split('\n');
            for (int i = 0; i < textLines.Length; i++)
            {
                string line = Regex.Replace(textLines[i], @"\s+", "");
                // Trim only looks at the ends. "};" is dropped, but "a;" is kept and stored with
                // its semicolon.
                if (line.Trim('{', '}', '(', ')', ';', ',').Length == 0)
                    continue;
                lines.Add(line);
                lineNumbers.Add(i + 1);
            }
            _types.Add(type);
            _lines.Add(lines);
            _lineNumbers.Add(lineNumbers);
            // The counter is advanced once per call and is not read anywhere else in this class.
            id++;
        }

        public List<CloneSet> getClones()
        {
            List<CloneSet> result = new List<CloneSet>();
            if (_minLines <= 0)
                return result;

            // Lines are joined with "\n", so a window key matches only the same lines in the same
            // order. Each key's list holds places sorted by text, then by position, which
            // NonOverlapping relies on.
            Dictionary<string, List<(int text, int pos)>> windows = new Dictionary<string, List<(int, int)>>();
            for (int t = 0; t < _lines.Count; t++)
            {
                for (int p = 0; p + _minLines <= _lines[t].Count; p++)
                {
                    string key = string.Join("\n", _lines[t].GetRange(p, _minLines));
                    if (!windows.TryGetValue(key, out List<(int, int)> list))
                    {
                        list = new List<(int, int)>();
                        windows[key] = list;
                    }
                    list.Add((t, p));
                }
            }

            HashSet<(int, int)> covered = new HashSet<(int, int)>();
            for (int t = 0; t < _lines.Count; t++)
            {
                for (int p = 0; p + _minLines <= _lines[t].Count; p++)
                {
                    // Scanning in text and position order means the earliest uncovered window
                    // starts each clone. A window already inside a clone is not reused.
                    if (covered.Contains((t, p)))
                        continue;
                    // The lookup cannot miss, since every window was indexed above. Places that
                    // touch covered lines, or that overlap an earlier place in the same text, are
                    // dropped first.
                    List<(int text, int pos)> places = NonOverlapping(windows[string.Join("\n", _lines[t].GetRange(p, _minLines))], covered, _minLines);
                    if (places.Count < 2)
                        continue;

                    int length = _minLines;
                    // The block grows one line at a time for as long as every place still agrees
                    // on the next line.
                    while (CanExtend(places, length, covered))
                        length++;

                    CloneSet cloneSet = new CloneSet();
                    foreach ((int text, int pos) in places)
                    {
                        // Every line of each place is marked covered before later windows are
                        // looked at. This is what keeps a later window from starting a second,
                        // overlapping clone.
                        for (int i = pos; i < pos + length; i++)
                            covered.Add((text, i));
                        cloneSet.clonesets.Add(new Clone
                        {
                            typeObj = _types[text],
                            StartLineNumber = _lineNumbers[text][pos],
                            EndLineNumber = _lineNumbers[text][pos + length - 1]
                        });
                    }
                    result.Add(cloneSet);
                }
            }
            return result;
        }

        private static List<(int text, int pos)> NonOverlapping(List<(int text, int pos)> places, HashSet<(int, int)> covered, int length)
        {
            List<(int text, int pos)> result = new List<(int, int)>();
            foreach ((int text, int pos) place in places)
            {
                if (Enumerable.Range(place.pos, length).Any(i => covered.Contains((place.text, i))))
                    continue;
                // Places are sorted, so comparing with the last kept place is enough. With the
                // repeated lines "x x x" and length 2, position 1 starts inside the block at 0 and
                // is dropped.
                if (result.Count > 0 && result[result.Count - 1].text == place.text && place.pos < result[result.Count - 1].pos + length)
                    continue;
                result.Add(place);
            }
            return result;
        }

        private bool CanExtend(List<(int text, int pos)> places, int length, HashSet<(int, int)> covered)
        {
            (int text, int pos) first = places[0];
            for (int i = 0; i < places.Count; i++)
            {
                (int text, int pos) = places[i];
                // Growth stops at the end of any text or at a covered line, and whenever a place's
                // next line differs from that of the first place.
                if (pos + length >= _lines[text].Count || covered.Contains((text, pos + length)) || !_lines[text][pos + length].Equals(_lines[first.text][first.pos + length]))
                    return false;
                // Places in the same text must stay at least one line apart after growth. With
                // places at 0 and 3, length 2 passes (3 is not below 0+2+1), but length 3 fails
                // because block 0..3 would reach into 3..5.
                if (i > 0 && places[i - 1].text == text && pos < places[i - 1].pos + length + 1)
                    return false;
            }
            return true;
        }
    }
}
