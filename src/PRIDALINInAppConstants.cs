/*
 * Holds the in-app product identifiers as static readonly strings, for purchase code to refer to
 * by field name.
 */
using UnityEngine;


public class PRIDALINInAppConstants
{
	//Keep the product ids here
	public static readonly string coin10 = "com.eltetix.waterringtoss3d.coin10";
	public static readonly string coin50 = "com.eltetix.waterringtoss3d.coin50";
	public static readonly string coin100 = "com.eltetix.waterringtoss3d.coin100";
	public static readonly string coin150 = "com.eltetix.waterringtoss3d.coin150";
	public static readonly string coin200 = "com.eltetix.waterringtoss3d.coin200";
	public static readonly string coin500 = "com.eltetix.waterringtoss3d.coin500";
	public static readonly string coin1000 = "com.eltetix.waterringtoss3d.coin1000";
	/// <summary>
	/// Unlike the other identifiers, this one carries no coin amount; what buying it grants is
	/// decided by the code that uses it.
	/// </summary>
	public static readonly string ads = "com.eltetix.waterringtoss3d.ads";
	public static readonly string coin250 = "com.eltetix.waterringtoss3d.coin250";
}
