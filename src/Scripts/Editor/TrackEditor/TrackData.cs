using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using Game.Track.Data;

/// <summary>
/// One authored segment. Its tags decide which pools it joins when the data is loaded.
/// </summary>
public class TrackData {
	[XmlAttribute] public string Name;
	[XmlArray("TrackTags")] public List<TrackSegmentTags.TrackTags> TrackTags;
	[XmlArray("Obstacles")] public List<ObjectData> Obstacles;
	[XmlArray("Ground")] public List<ObjectData> Ground;
	[XmlArray("Environment")] public List<ObjectData> Environment;
	[XmlAttribute]public float BottomEdge;
	[XmlAttribute]public float TopEdge;
	/// <summary>
	/// CustomEnvironment means the track's own Environment list is used; any other value refers to
	/// another track's environment.
	/// </summary>
	[XmlElement] public TrackSegmentTags.TrackTags EnvironmentUsed;
	
	public TrackData(){
		Obstacles = new List<ObjectData>();
		Ground = new List<ObjectData>();
		Environment = new List<ObjectData>();
	}
	
	// Adds each scene object from MonoBehaviour TrackSegment.
	// These are unordered but sorted before serialization
	public void AddGameObject(GameObject gameObject, GameObject parent){
		// create a data structure with the raw information and store it
		ObjectData objectData = new ObjectData();
		objectData.Name = gameObject.name;
		objectData.PrefabName = gameObject.name;
		objectData.Position = parent.transform.InverseTransformPoint(gameObject.transform.position);
		objectData.Scale = gameObject.transform.localScale;
		// World rotation is stored, while position is parent-local.
		objectData.Rotation = gameObject.transform.rotation;
		Obstacles.Add(objectData);
	}

	// Adds each scene object from MonoBehaviour TrackSegment.
	// These are unordered but sorted before serialization
	public void AddGroundObject(GameObject gameObject, GameObject parent){
		// create a data structure with the raw information and store it
		ObjectData objectData = new ObjectData();
		objectData.Name = gameObject.name;
		objectData.PrefabName = gameObject.name;
		objectData.Position = parent.transform.InverseTransformPoint(gameObject.transform.position);
		objectData.Scale = gameObject.transform.localScale;
		objectData.Rotation = gameObject.transform.rotation;
		Ground.Add(objectData);
	}
	
	// Adds each scene object from MonoBehaviour TrackSegment.
	// These are unordered but sorted before serialization
	public void AddEnvironmentObject(GameObject gameObject, GameObject parent){
		// create a data structure with the raw information and store it
		ObjectData objectData = new ObjectData();
		objectData.Name = gameObject.name;
		objectData.PrefabName = gameObject.name;
		objectData.Position = parent.transform.InverseTransformPoint(gameObject.transform.position);
		objectData.Scale = gameObject.transform.localScale;
		objectData.Rotation = gameObject.transform.rotation;
		Environment.Add(objectData);
	}

	// Adds the top and bottom positions
	public void DefineEdges(float topEdge, float bottomEdge){
		BottomEdge = bottomEdge;
		TopEdge = topEdge;
	}

	/// <summary>
	/// Keeps the caller's list reference, so later changes to that list show up here.
	/// </summary>
	public void SetTags(List<TrackSegmentTags.TrackTags> trackTags){
		TrackTags = trackTags;
	}
	
}
