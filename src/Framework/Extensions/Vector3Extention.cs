/*
 * Formats a Vector3 as comma-separated components by building a composite format string that
 * applies one numeric format to x, y and z, with "N3" as the default.
 */
using UnityEngine;
using System.Text;

namespace Framework.Extensions
{
	public static class Vector3Extention
	{
	    public static string ToFormatString( this Vector3 instance )
	    {
	        return ToFormatString( instance, "N3" );
	    }
		
		
	    public static string ToFormatString( this Vector3 instance, string format )
	    {
	        // Unlike the Vector2 version there are no parentheses: with "N3" the template is
	        // "{0:N3}, {1:N3}, {2:N3}", so (1, 2, 3) prints as "1.000, 2.000, 3.000".
	        StringBuilder formatString = new StringBuilder( "{0:" );
	                      formatString.Append( format );
	                      formatString.Append( "}, {1:" );
	                      formatString.Append( format );
	                      formatString.Append( "}, {2:" );
	                      formatString.Append( format );
	                      formatString.Append( "}" );
	 
	        StringBuilder builder = new StringBuilder();
	                      builder.AppendFormat( formatString.ToString(), instance.x, instance.y, instance.z );	
	 
	        return builder.ToString();
	    }
	}
}
