/*
 * Serializable set of a transform's local position, Euler angles and scale.
 */
using System.Xml.Serialization;
using System;
using UnityEngine;

namespace PRIDALIN
{
	[Serializable]
	public class Local_PositionEulersScale
	{
		public Vector3 LocalPosition;
		public Vector3 LocalEulers;
		public Vector3 LocalScale;
	}
}
