/*
 * XML record of a reusable environment: its prefab name, z edges, segment count and the pieces it
 * is made of.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using Game.Track.Data;

namespace Game.TrackEditor.Data {

public class EnvironmentData {
	[XmlAttribute] public string PrefabName;

	[XmlAttribute] public float TopEdge;
	[XmlAttribute] public float BottomEdge;
	[XmlAttribute] public int Segments;
	
	[XmlArray("EnvironmentPieces")] public List<ObjectData> EnvironmentPieces;

	public EnvironmentData(){
		EnvironmentPieces = new List<ObjectData>();
	}
	
	// Adds each scene object from MonoBehaviour TrackSegment.
	// These are unordered but sorted before serialization
	public void AddGameObject(GameObject gameObject, GameObject parent){
		// Records the name as both Name and PrefabName, the world position converted into the
		// parent's local space, and the local scale.
		ObjectData objectData = new ObjectData();
		objectData.Name = gameObject.name;
		objectData.PrefabName = gameObject.name;
		objectData.Position = parent.transform.InverseTransformPoint(gameObject.transform.position);
		objectData.Scale = gameObject.transform.localScale;
		EnvironmentPieces.Add(objectData);
	}
}
}
