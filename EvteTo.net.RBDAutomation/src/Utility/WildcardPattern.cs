/*
 * Converts a wildcard pattern into an anchored regular expression once, mapping the option flags
 * to regex options, and tests whole strings against it.
 */
using System.Text.RegularExpressions;

namespace EvteTo.net.RBDAutomation.Utility
{
   /// <summary>
   /// A whole-string pattern where * stands for any text and ? for any one character.
   /// </summary>
   public class WildcardPattern
   {
      private readonly Regex regex;

      public WildcardPattern(string pattern, WildcardOptions options)
      {
         RegexOptions regexOptions = RegexOptions.Singleline;
         if ((options & WildcardOptions.Compiled) != 0)
            regexOptions |= RegexOptions.Compiled;
         if ((options & WildcardOptions.IgnoreCase) != 0)
            regexOptions |= RegexOptions.IgnoreCase;
         if ((options & WildcardOptions.CultureInvariant) != 0)
            regexOptions |= RegexOptions.CultureInvariant;
         // Escape turns * and ? into \* and \?, which are then swapped for .* and .; so "esx*"
         // becomes "^esx.*$".
         regex = new Regex("^" + Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".") + "$", regexOptions);
      }

      public bool IsMatch(string input)
      {
         return regex.IsMatch(input);
      }
   }
}
