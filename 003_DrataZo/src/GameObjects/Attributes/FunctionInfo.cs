/*
 * Describes the functions that expressions may call and lists nineteen of them in Functions. The
 * list is built once, when the class is first used, and shared by every reader. Each entry is a
 * FunctionInfo wrapped in a FunctionInfoAttribute, so the functions can be shown and picked like
 * attributes. A FunctionInfo gets its three texts only through the constructor; the private
 * setters keep them fixed afterwards. The Functions field cannot be reassigned, but the list it
 * holds is an ordinary List and can still be changed.
 */
using System.Collections.Generic;

namespace DrataZo.GameObjects.Attributes
{
    /// <summary>
    /// A function that expressions may call: its name, what it does and its arguments as they are
    /// inserted into an expression ("min(x, y)").
    /// </summary>
    public class FunctionInfo
    {
        /// <summary>
        /// The constructor stores the texts as given and checks none of them for null or emptiness.
        /// </summary>
        public FunctionInfo(string name, string placeholderVariables, string description)
        {
            Name = name;
            // placeholderVariables holds the argument names as they appear between the
            // parentheses, e.g. "x, y" for "min" or "angle" for "sin".
            PlaceholderVariables = placeholderVariables;
            Description = description;
        }

        /// <summary>
        /// The name is also the Id and Name of the wrapping FunctionInfoAttribute, so it has to be
        /// unique within Functions.
        /// </summary>
        public string Name { get; private set; }

        public string PlaceholderVariables { get; private set; }

        public string Description { get; private set; }

        /// <summary>
        /// The functions of the expression language. A text holding one of these names followed
        /// by "(" is kept as an expression.
        /// </summary>
        public static readonly List<FunctionInfoAttribute> Functions = new List<FunctionInfoAttribute>
        {
            new FunctionInfoAttribute(new FunctionInfo("abs", "x", "The absolute value of x.")),
            new FunctionInfoAttribute(new FunctionInfo("ceil", "x", "The smallest whole number not below x.")),
            new FunctionInfoAttribute(new FunctionInfo("floor", "x", "The largest whole number not above x.")),
            new FunctionInfoAttribute(new FunctionInfo("round", "x", "x rounded to the nearest whole number.")),
            new FunctionInfoAttribute(new FunctionInfo("min", "x, y", "The smaller of x and y.")),
            new FunctionInfoAttribute(new FunctionInfo("max", "x, y", "The larger of x and y.")),
            new FunctionInfoAttribute(new FunctionInfo("sqrt", "x", "The square root of x.")),
            new FunctionInfoAttribute(new FunctionInfo("pow", "x, y", "x to the power of y.")),
            new FunctionInfoAttribute(new FunctionInfo("exp", "x", "e to the power of x.")),
            new FunctionInfoAttribute(new FunctionInfo("ln", "x", "The natural logarithm of x.")),
            new FunctionInfoAttribute(new FunctionInfo("log10", "x", "The base-10 logarithm of x.")),
            new FunctionInfoAttribute(new FunctionInfo("sin", "angle", "The sine of an angle in degrees.")),
            new FunctionInfoAttribute(new FunctionInfo("cos", "angle", "The cosine of an angle in degrees.")),
            new FunctionInfoAttribute(new FunctionInfo("tan", "angle", "The tangent of an angle in degrees.")),
            new FunctionInfoAttribute(new FunctionInfo("asin", "x", "The angle in degrees whose sine is x.")),
            new FunctionInfoAttribute(new FunctionInfo("acos", "x", "The angle in degrees whose cosine is x.")),
            new FunctionInfoAttribute(new FunctionInfo("atan", "x", "The angle in degrees whose tangent is x.")),
            new FunctionInfoAttribute(new FunctionInfo("atan2", "y, x", "The angle in degrees of the point (x, y).")),
            new FunctionInfoAttribute(new FunctionInfo("random", "min, max", "A random whole number from min to max.")),
        };
    }
}
