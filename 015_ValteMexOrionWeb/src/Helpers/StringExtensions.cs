using System;
using System.Web;
using ValteMex.Orion.Core.Strings;
using ValteMex.Shared;

namespace ValteMex.Orion.Web.Helpers
{
    public static class StringExtensions
    {
        /// <summary>
        /// The text made safe to put into HTML.
        /// </summary>
        public static string Escape(this string text)
        {
            return HttpUtility.HtmlEncode(text);
        }

        /// <summary>
        /// The shown name of a group's status rollup given by its <see cref="EvaluationMethod"/> name or
        /// number; the text itself when it is neither.
        /// </summary>
        public static string LocalizeEvaluationMethodFromString(this string evaluationMethod)
        {
            EvaluationMethod method;
            if (!Enum.TryParse(evaluationMethod, true, out method) || !Enum.IsDefined(typeof(EvaluationMethod), method))
                return evaluationMethod;
            switch (method)
            {
                case EvaluationMethod.Best:
                    return Resources.EvaluationMethod_Best;
                case EvaluationMethod.Worst:
                    return Resources.EvaluationMethod_Worst;
                default:
                    return Resources.EvaluationMethod_Mixed;
            }
        }
    }
}
