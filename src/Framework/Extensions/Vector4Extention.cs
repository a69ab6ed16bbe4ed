/*
 * Formats a Vector4 as four comma-separated components by building a composite format string that
 * applies one numeric format to x, y, z and w, with "N3" as the default.
 */
using UnityEngine;
using System.Text;

namespace Framework.Extensions
{
	public static class Vector4Extention
	{
	    public static string ToFormatString( this Vector4 instance )
	    {
	        return ToFormatString( instance, "N3" );
	    }
		
		
	    public static string ToFormatString( this Vector4 instance, string format )
	    {
	        // With "N3" the template is "{0:N3}, {1:N3}, {2:N3}, {3:N3}", so (0, 0.5, 1, 2)
	        // becomes "0.000, 0.500, 1.000, 2.000", with no surrounding parentheses.
	        StringBuilder formatString = new StringBuilder( "{0:" );
	                      formatString.Append( format );
	                      formatString.Append( "}, {1:" );
	                      formatString.Append( format );
	                      formatString.Append( "}, {2:" );
	                      formatString.Append( format );
	                      formatString.Append( "}, {3:" );
	                      formatString.Append( format );	
	                      formatString.Append( "}" );
	 
	        StringBuilder builder = new StringBuilder();
	                      builder.AppendFormat( formatString.ToString(), instance.x, instance.y, instance.z, instance.w );	
	 
	        return builder.ToString();
	    }
	}
}
