/*
 * Serializable record of one placed prefab: name, container-relative position, scale, rotation and
 * container id.
 */
using System.Xml.Serialization;
using UnityEngine;

namespace Game.Track.Data {
	public class ObjectData {
		public string PrefabName;
		public Vector3 Position;
		public string Name = "dummy";
		public int ContainerId;
		public Vector3 Scale;
		
		public Quaternion Rotation {get ; set ;}
	}
}
