/*
 * Formats a Vector2 as text by building a composite format string that applies one numeric format
 * to both components, with "N3" as the default.
 */
using UnityEngine;
using System.Text;

namespace Framework.Extensions
{
    public static class Vector2Extention
    {
        public static string ToFormatString(this Vector2 instance)
        {
            return ToFormatString(instance, "N3");
        }


        public static string ToFormatString(this Vector2 instance, string format)
        {
            // With "N3" the template becomes "( {0:N3}, {1:N3} )", so (1.5, 2) prints as "( 1.500,
            // 2.000 )" under the current culture.
            StringBuilder formatString = new StringBuilder("( {0:");
                          formatString.Append(format);
                          formatString.Append("}, {1:");
                          formatString.Append(format);
                          formatString.Append("} )");

            StringBuilder builder = new StringBuilder();
                          builder.AppendFormat(formatString.ToString(), instance.x, instance.y);

            return builder.ToString();
        }
    }
}
