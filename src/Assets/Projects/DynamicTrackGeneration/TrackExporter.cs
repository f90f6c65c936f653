/*
 * Bakes track prefabs into an XML file that the runtime loads. For each prefab in TrackSegments,
 * ConvertTrackToData moves it to the origin and collects the pieces under its Environment,
 * Obstacles and Ground children, each with its world z and a kind code. It also measures the
 * Ground meshes for the segment's front and back edges, copies the prefab's tags, then puts the
 * prefab back where it was. The pieces are sorted by z and appended to one TrackData per prefab,
 * and Serialize writes the whole TrackDataRoot to Assets/Resources/trackData.xml in a single pass.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;
using System.Xml.Serialization;
using Game.Track.Data;

public class TrackExporter : MonoBehaviour {
	/// <summary>
	/// Prefabs are processed in array order, and the exported track list keeps that order.
	/// </summary>
	public GameObject[] TrackSegments; // drag in prefabs
	private TrackDataRoot trackDataRoot;
	
	void Start () {

	}


	public void Serialize(){
		// A fresh root on each call, so the file holds only the prefabs in TrackSegments at this
		// call.
		trackDataRoot = new TrackDataRoot();
		foreach(GameObject segment in TrackSegments){
			trackDataRoot.ConvertTrackToData(segment);
		}

		XmlSerializer serializer = new XmlSerializer(typeof(TrackDataRoot));
		// Relative path into Resources, so TrackManager can load the result as the "trackData"
		// text asset.
		var stream = new StreamWriter("Assets/Resources/trackData.xml");
		serializer.Serialize(stream, trackDataRoot);
		stream.Close();
	}
}

[XmlRoot()]
public class TrackDataRoot {
	/// <summary>
	/// One entry per exported prefab, written under a Tracks element.
	/// </summary>
	[XmlArray("Tracks")] public List<TrackData> allTracks = new List<TrackData>();

	public TrackDataRoot(){

	}
	public void ConvertTrackToData(GameObject target) {
		TrackData newTrackData = new TrackData();
		newTrackData.Name = target.name;
		Vector3 originalPosition = target.transform.position;
		Vector3 newPosition = new Vector3(0,0,0);
		// With the prefab root at the origin, every world position read below equals the piece's
		// position inside the prefab; the original position is put back after the tags are read.
		target.transform.position = newPosition;
		
		// Kind codes: 0 obstacle, 1 ground, 2 environment; they choose the TrackData list at the
		// end and break ties in the sort.
		List<ObjectSortingData> newSortedList = new List<ObjectSortingData>();
		ObjectSortingData sortable;
		// build objects sorted by world position
		foreach(Transform child in target.transform){
			if(child.gameObject.activeInHierarchy == false){
				Debug.Log("Child not active : " + child.gameObject.name);
			}
			if(child.name == "Environment"){
				foreach(Transform grandChild in child.transform){
					if(grandChild.name == "Pizza"){
						Debug.Log("ERR: Pizza at : "+ target.name);
					}
				    // These grouping objects are not exported themselves; each of their children
				    // becomes its own environment entry, still measured against the Environment
				    // container.
				    if(grandChild.name == "SidewallRandom" || grandChild.name == "SidewallRandomWinter" || grandChild.name == "SidewallRandomWinter" || grandChild.name == "SidewallRandomLake" || grandChild.name == "SidewallRandomNormal" || grandChild.name == "SidewallRandomWinterSmall" || grandChild.name == "SidewallRandomLong"){
				        foreach(Transform subGrandChild in grandChild.transform){
    				        sortable = new ObjectSortingData();
                            sortable.Object = subGrandChild.gameObject;
                            sortable.Parent = child.transform.gameObject;
				            sortable.PositionZ = subGrandChild.gameObject.transform.position.z;
				            sortable.Type = 2;
				            newSortedList.Add(sortable);
				        }
					}
					else {
						sortable = new ObjectSortingData();
						sortable.Object = grandChild.gameObject;
						sortable.Parent = child.transform.gameObject;
						sortable.PositionZ = grandChild.gameObject.transform.position.z;
						sortable.Type = 2;
						newSortedList.Add(sortable);
					}
				}
			}
			if(child.name == "Obstacles") {
				if(child.transform.localPosition != Vector3.zero){
					Debug.Log("WARNING :" + newTrackData.Name + " Obstacles transform not set to 0.");
				}
				// Obstacles are any movable/interactive piece in the track
				foreach(Transform grandChild in child.transform){
				    // Same flattening as for environment groups: these obstacle groups are
				    // replaced by their children, each stored relative to the Obstacles container.
				    if(grandChild.name == "Pillar1x" || grandChild.name == "ShortPillar1x" || grandChild.name == "ShortPillar1x_Random" || grandChild.name == "PizzaRun" || grandChild.name == "WinterSnowPeepTowerRandom" || grandChild.name == "WinterSnowPeepTower"){ // large posts
				        foreach(Transform subGrandChild in grandChild.transform){
    				        sortable = new ObjectSortingData();
                            sortable.Object = subGrandChild.gameObject;
                            sortable.Parent = child.transform.gameObject;
				            sortable.PositionZ = subGrandChild.gameObject.transform.position.z;
				            sortable.Type = 0;
				            newSortedList.Add(sortable);
				        }
					}
					else {
						sortable = new ObjectSortingData();
						sortable.Object = grandChild.gameObject;
						sortable.Parent = child.transform.gameObject;
						sortable.PositionZ = grandChild.gameObject.transform.position.z;
						sortable.Type = 0;
						newSortedList.Add(sortable);
					}
				}
			}

			// find meshes for edges - obstacles can't count.
			float farthestForward = 0.0f;
			// Reset for every child of the prefab, and only the Ground child uses them. The
			// forward edge stays 0 when no ground mesh reaches positive z, while the backward edge
			// starts high so the first mesh always lowers it.
			float nearestBackward = int.MaxValue;
			float candidate = 0.0f;
			float candidateNearest = 0f;
			if(child.name == "Ground") {
				if(child.transform.localPosition != Vector3.zero){
					Debug.Log("WARNING :" + newTrackData.Name + " Ground transform not set to 0");
				}
				foreach(Transform grandChild in child.transform){
					candidateNearest = FindNearestEdgeOfMeshInZ(grandChild);
					if(candidateNearest < nearestBackward){
						nearestBackward = candidateNearest;
					}
					candidate = FindFarthestEdgeOfMeshInZ(grandChild);
					if(candidate > farthestForward){
						farthestForward = candidate;
					}
					sortable = new ObjectSortingData();
					sortable.Object = grandChild.gameObject;
					sortable.Parent = child.transform.gameObject;
					sortable.PositionZ = grandChild.gameObject.transform.position.z;
					sortable.Type = 1;
					newSortedList.Add(sortable);
				}
				// The farthest z becomes TopEdge and the nearest becomes BottomEdge; e.g. ground
				// meshes spanning -5..10 and 10..25 give BottomEdge -5 and TopEdge 25, so
				// TrackManager advances by 30 for this segment.
				newTrackData.DefineEdges(farthestForward, nearestBackward);
			}
		}
		// The prefab must carry a TrackSegmentTags component, or this throws before the position
		// is restored.
		List<TrackSegmentTags.TrackTags> tags = target.GetComponent<TrackSegmentTags>().Tags;
		newTrackData.SetTags(tags);
		newTrackData.EnvironmentUsed = target.GetComponent<TrackSegmentTags>().EnvironmentTag;
		target.transform.position = originalPosition;
		// Sorting uses ObjectSortingData.CompareTo: by world z, and at equal z obstacles come
		// before ground, which comes before environment.
		newSortedList.Sort();
		foreach(ObjectSortingData sorted in newSortedList){
			if(sorted.Type == 0){
				newTrackData.AddGameObject(sorted.Object, sorted.Parent);
			}
			else if(sorted.Type == 1){
			  newTrackData.AddGroundObject(sorted.Object, sorted.Parent);
			}
			else if(sorted.Type == 2){
			  newTrackData.AddEnvironmentObject(sorted.Object, sorted.Parent);
			}
		}
		allTracks.Add(newTrackData);
		
	}
	/// <summary>
	/// Picks the vertex with the largest local z, then converts only that vertex to world z. A mesh
	/// with no vertices makes vertices[0] throw, as does a ground piece without a MeshFilter.
	/// </summary>
	float FindFarthestEdgeOfMeshInZ(Transform target) {
		Mesh mesh = target.transform.GetComponent<MeshFilter>().sharedMesh;
		Vector3[] vertices = mesh.vertices;
		Vector3 winner = vertices[0];
		foreach(Vector3 vertex in vertices){
			if(vertex.z > winner.z){
				winner = vertex;
			}
		}
		return target.transform.TransformPoint(winner).z;
	}
	
	/// <summary>
	/// Mirror of the farthest search for the smallest local z; seeding from the last vertex instead
	/// of the first does not change the result.
	/// </summary>
	float FindNearestEdgeOfMeshInZ(Transform target) {
		Mesh mesh = target.transform.GetComponent<MeshFilter>().sharedMesh;
		Vector3[] vertices = mesh.vertices;
		Vector3 winner = vertices[vertices.Length-1];
		foreach(Vector3 vertex in vertices){
			if(vertex.z < winner.z){
				winner = vertex;
			}
		}
		return target.transform.TransformPoint(winner).z;
	}
}

public class ObjectSortingData : IComparable {
	public GameObject Parent;
	public GameObject Object;
	public float PositionZ;
	public int Type;

	/// <summary>
	/// Casts without a check, so comparing with anything other than an ObjectSortingData throws.
	/// </summary>
	public int CompareTo(object obj){
		ObjectSortingData a = (ObjectSortingData)obj;
		if(PositionZ == a.PositionZ){
			return Type.CompareTo(a.Type);
		}
		return PositionZ.CompareTo(a.PositionZ);
	}
	public override string ToString(){
		return Object.name;
	}
}
