/*
 * Converts between text and Base64, going through ASCII bytes in both directions.
 */
using System;
using System.Text;

public static class StringExtended
{
	public static string EncodeTo64(this string toEncode)
	{
		
		byte[] toEncodeAsBytes 
			= ASCIIEncoding.ASCII.GetBytes(toEncode);
		
		return System.Convert.ToBase64String(toEncodeAsBytes);
	}
	
	public static string DecodeFrom64(this string encodedData) 
	{

		// FromBase64String throws on malformed input, and the caller decides how to handle it.
		byte[] encodedDataAsBytes 
			= System.Convert.FromBase64String(encodedData);

		return ASCIIEncoding.ASCII.GetString(encodedDataAsBytes);
	}
}
