/*
 * Registers a find function that takes two or three arguments and locates one string inside
 * another. Find returns a zero-based index and Execute turns it into a one-based position. The
 * thread culture is swapped to WorkingCulture around the search, because the string overload of
 * IndexOf compares using the current culture.
 */
using System.Collections.Generic;
using System.Threading;
using System.Globalization;
using Evrinex.MathEval.Common;

namespace Evrinex.MathEval.Functions
{
    //=====================================================================================
    // functionName: FIND(findString, fromString [, start])
    // Find the position within fromString of findString. Start defaults to 1.
    //=====================================================================================
    public class findFunction : IFunction
    {
        public List<FunctionDef> GetInfo()
        {
            var funcDefs = new List<FunctionDef>();
            // The three-argument form takes a one-based start position as its last argument.
            funcDefs.Add(new FunctionDef("find", new[] { typeof(string), typeof(string), typeof(decimal) }, typeof(decimal), 3));
            funcDefs.Add(new FunctionDef("find", new[] { typeof(string), typeof(string) }, typeof(decimal), 2));
            return funcDefs;
        }
        //--------------------------------------------------------------------------------
        /// <summary>
        /// Execute the specified function with a list of argument.
        /// </summary>
        /// <param name="args"></param>
        /// <param name="dc"></param>
        /// <returns></returns>
        //--------------------------------------------------------------------------------
        public object Execute(Dictionary<string, object> args, ExpressionContext dc)
        {
            // Find's index is zero-based, with -1 meaning not found.
            int result = Find(args, dc);
            // Adds 1 only to a real match, so "lo" in "hello" gives 3 + 1 = 4 and a miss stays -1.
            return result >= 0 ? result + 1 : result;
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        /// Find
        /// </summary>
        /// <param name="args"></param>
        /// <param name="dc"></param>
        /// <returns></returns>
        //--------------------------------------------------------------------------------
        public int Find(Dictionary<string, object> args, ExpressionContext dc)
        {
            int result;

            // Saves the caller's culture so it can be restored after the search.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // Makes the culture-sensitive IndexOf below compare according to the expression's
            // culture.
            Thread.CurrentThread.CurrentCulture = dc.WorkingCulture;
            try
            {
                if (args.Count == 2)
                {
                    // Two arguments search the whole of argument "2" for argument "1". An empty
                    // search text matches at 0, so Execute reports 1.
                    result = Afe_Common.ToString(args["2"], dc.WorkingCulture)
                        .IndexOf(Afe_Common.ToString(args["1"], dc.WorkingCulture));
                }
                else
                {
                    // The start is one-based, so 1 is subtracted. FIND("lo", "hello", 3) searches
                    // from index 2 and still finds 3. A start of 0, or one past the end plus one,
                    // makes IndexOf throw ArgumentOutOfRangeException.
                    result = Afe_Common.ToString(args["2"], dc.WorkingCulture)
                        .IndexOf(Afe_Common.ToString(args["1"], dc.WorkingCulture), 
                                                    decimal.ToInt32(Afe_Common.ToDecimal(args["3"], dc.WorkingCulture))-1);
                }
            }
            finally
            {
                // Runs even when a conversion or IndexOf throws, so the thread never keeps
                // WorkingCulture after this call.
                Thread.CurrentThread.CurrentCulture = culture;
            }

            return result;
        }
    }
}
