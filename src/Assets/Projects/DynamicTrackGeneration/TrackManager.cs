/*
 * Builds the running track at runtime from the XML baked by TrackExporter. The constructor loads
 * it and groups the TrackData entries into per-tag pools. AppendNewTrackSegments draws random
 * entries from one pool, turns each into a TrackSegment and stacks it in z after the previous
 * ones, keeping currentOffset as the running length. Segments live in trackSegments, oldest first;
 * SetActiveTrack and Reset drop them from the front, and SwapTexture retextures the objects they
 * have spawned.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Game.Track.Data;

namespace Game.Track {
	public class TrackManager {
		private List<TrackSegment> trackSegments;
		private TrackDataRoot trackData;
		private GameObject container;
		private float currentOffset = 0.0f;
		/// <summary>
		/// Filled only by Deserialize; a TrackData appears in the list of every tag it carries, so
		/// one entry can sit in several pools.
		/// </summary>
		private Dictionary<TrackSegmentTags.TrackTags,List<TrackData>> sortedTrackData;
		/// <summary>
		/// Never reset, so GeneratedId values stay unique across Reset calls.
		/// </summary>
		private int totalTracksConstructed = 0;
		
		public TrackManager (GameObject parent) {
			container = parent;
			trackSegments = new List<TrackSegment>();
			Deserialize();
		}

		public void SwapTexture (Texture2D newTexture) {
			MeshRenderer meshRenderer;
			foreach(TrackSegment ts in trackSegments){
				foreach(Transform childObject in ts.ActiveChildObjects){
					if(childObject == null) {
						continue;
					}
					// Skipped by name; Pizza is likewise skipped when it has its own renderer.
					if(childObject.name == "BeetleHover"){
						continue;
					}
					meshRenderer = childObject.GetComponent<MeshRenderer>();
					if(meshRenderer == null){
						// objects that are groups with other root mesh renderers.
						foreach(Transform obj in childObject){
							// Each direct child must have a MeshRenderer, or this throws. Setting
							// sharedMaterial changes the material asset itself, so every renderer
							// sharing it is retextured too.
							obj.GetComponent<MeshRenderer>().sharedMaterial.mainTexture = newTexture;
						}
					}//end if
					else if(childObject.name != "Pizza"){
						// regular objects with one mesh renderer
						childObject.GetComponent<MeshRenderer>().sharedMaterial.mainTexture = newTexture;
						foreach(Transform obj in childObject){
							obj.GetComponent<MeshRenderer>().sharedMaterial.mainTexture = newTexture;
						}
					}//end else If
				}//end each child object
			}
		}

		public void AppendNewTrackSegments(int total, TrackSegmentTags.TrackTags tag, int objectsToSpawnPerTick = 1) {
			// Only tags registered in Deserialize have a pool, and any other tag throws
			// KeyNotFoundException. An empty pool makes pool[0] throw, since Random.Range(0, 0)
			// returns 0.
			List<TrackData> pool = sortedTrackData[tag];
			int trackToUse = UnityEngine.Random.Range(0, pool.Count);
			TrackSegment newTrackSegment, lastTrackSegment;
			for(int i = 0; i < total; i++){
				trackToUse = UnityEngine.Random.Range(0, pool.Count);
				newTrackSegment = BuildTrackFromData(pool[trackToUse], objectsToSpawnPerTick);

				// pass in the default offset or the last added tracks z position
				if(trackSegments.Count > 0){
					lastTrackSegment = trackSegments[trackSegments.Count-1];
					if(lastTrackSegment != null){
						LineupObjectsInZSpace(lastTrackSegment, newTrackSegment);
					}
				}
				
				trackSegments.Add(newTrackSegment);
				// Advances by the segment's length; e.g. edges -5 and 25 add 30, so the next
				// segment is placed 30 further along.
				currentOffset += (newTrackSegment.TopEdge - newTrackSegment.BottomEdge);
				// Reparenting keeps the world position already set.
				newTrackSegment.transform.parent = this.container.transform;
			}
		}

		/// <summary>
		/// Drops every segment older than the one with generatedId, so that one becomes first in
		/// the list. An unknown id leaves the index at 0 and removes nothing. currentOffset is
		/// untouched, so new segments still continue from the far end.
		/// </summary>
		public void SetActiveTrack(int generatedId){
			int seedTrackIndex = 0;
			foreach(TrackSegment ts in trackSegments){
				if(ts.GeneratedId == generatedId){
					seedTrackIndex = trackSegments.IndexOf(ts);
				}
			}
			for(int i = seedTrackIndex; i>0; i--){
				DisposeOfTrack();
			}
		}

		public void Deserialize () {
			XmlSerializer serializer = new XmlSerializer(typeof(TrackDataRoot));
			var trackDataText = Resources.Load("trackData") as TextAsset;
        	// Resources.Load returns null if trackData is missing or is not a text asset, and
        	// reading bytes then throws.
        	var stream = new MemoryStream(trackDataText.bytes);
			XmlReader reader = XmlReader.Create(stream);
			trackData = serializer.Deserialize(reader) as TrackDataRoot;

			sortedTrackData = new Dictionary<TrackSegmentTags.TrackTags, List<TrackData>>();
			sortedTrackData[TrackSegmentTags.TrackTags.Starter] = new List<TrackData>();
			sortedTrackData[TrackSegmentTags.TrackTags.Caves] = new List<TrackData>();
			sortedTrackData[TrackSegmentTags.TrackTags.Hard] = new List<TrackData>();
			sortedTrackData[TrackSegmentTags.TrackTags.Easy] = new List<TrackData>();
			sortedTrackData[TrackSegmentTags.TrackTags.Pillars] = new List<TrackData>();
			sortedTrackData[TrackSegmentTags.TrackTags.Boxcars] = new List<TrackData>();
			sortedTrackData[TrackSegmentTags.TrackTags.Awesome] = new List<TrackData>();
			// winter
			sortedTrackData[TrackSegmentTags.TrackTags.SnowLevelStart] = new List<TrackData>();
			sortedTrackData[TrackSegmentTags.TrackTags.SnowLevelEasy] = new List<TrackData>();
			sortedTrackData[TrackSegmentTags.TrackTags.SnowLevelBoxcars] = new List<TrackData>();
			sortedTrackData[TrackSegmentTags.TrackTags.SnowLevelTowers] = new List<TrackData>();
			sortedTrackData[TrackSegmentTags.TrackTags.SnowLevelIceLake] = new List<TrackData>();
			sortedTrackData[TrackSegmentTags.TrackTags.SnowLevelVillage] = new List<TrackData>();
			sortedTrackData[TrackSegmentTags.TrackTags.EnvironmentWinterForest] = new List<TrackData>();
			sortedTrackData[TrackSegmentTags.TrackTags.EnvironmentWinterGeneric] = new List<TrackData>();
			sortedTrackData[TrackSegmentTags.TrackTags.EnvironmentWinterLake] = new List<TrackData>();
			sortedTrackData[TrackSegmentTags.TrackTags.EnvironmentWinterLow] = new List<TrackData>();
			sortedTrackData[TrackSegmentTags.TrackTags.EnvironmentWinterPit] = new List<TrackData>();
			sortedTrackData[TrackSegmentTags.TrackTags.EnvironmentWinterVillage] = new List<TrackData>();
			sortedTrackData[TrackSegmentTags.TrackTags.CustomEnvironment] = new List<TrackData>();
			sortedTrackData[TrackSegmentTags.TrackTags.SnowLevelHard] = new List<TrackData>();
			sortedTrackData[TrackSegmentTags.TrackTags.EnvironmentWinterGenericStones] = new List<TrackData>();

			// A tag not registered above throws KeyNotFoundException here, so each new enum value
			// used by a track needs its own line above.
			foreach(TrackData track in trackData.allTracks){
				foreach(TrackSegmentTags.TrackTags tag in track.TrackTags){
					sortedTrackData[tag].Add(track);
				}
			}
		}

		/// <summary>
		/// Removes the oldest segment from the list before despawning it. This throws on an empty
		/// list, which Reset avoids by checking Count.
		/// </summary>
		private void DisposeOfTrack() {
			TrackSegment currentTrack = trackSegments[0];
			trackSegments.RemoveAt(0);
			currentTrack.Despawn();
		}
		
		private void LineupObjectsInZSpace(TrackSegment bottomObject, TrackSegment topObject){
			Vector3 newPosition = Vector3.zero;
			// Only z comes from the running offset; x and y are zeroed.
			newPosition.z = currentOffset;
			topObject.transform.position = newPosition;
		}

		public void Reset() {
			while(trackSegments.Count > 0){
				DisposeOfTrack();
			}
			currentOffset = 0.0f;
		}

		public TrackSegment BuildTrackFromData (TrackData trackData, int objectsToSpawnPerTick = 1) {
		    GameObject containerGameObject = new GameObject();
			containerGameObject.name = "_DynamicTracks";
			// GeneratedId comes from the construction counter, which is bumped only after the
			// segment is fully set up.
			TrackSegment newTrack = containerGameObject.AddComponent<TrackSegment>();
			newTrack.GeneratedId = totalTracksConstructed;
			containerGameObject.name = "Dynamic#"+totalTracksConstructed+"_Source=" + trackData.Name;

			// obstacles container:
			GameObject objectsContainerGameObject = new GameObject();
			objectsContainerGameObject.name = "Obstacles";
			objectsContainerGameObject.transform.parent = containerGameObject.transform;

			// ground container
			GameObject groundContainerGameObject = new GameObject();
			groundContainerGameObject.name = "Ground";
			groundContainerGameObject.transform.parent = containerGameObject.transform;

			// environment container
			GameObject environmentContainerGameObject = new GameObject();
			environmentContainerGameObject.name = "Environment";
			environmentContainerGameObject.transform.parent = containerGameObject.transform;

			// setup the track's containers
			newTrack.BindContainer(0, objectsContainerGameObject.transform);
			newTrack.BindContainer(1, groundContainerGameObject.transform);
			newTrack.BindContainer(2, environmentContainerGameObject.transform);

			foreach(ObjectData objectData in trackData.Obstacles){
				// ContainerId is written onto the deserialized ObjectData instance itself, so the
				// same objects are re-tagged each time this track is built.
				objectData.ContainerId = 0;
				newTrack.AddObjectPrefabToQueue(objectData);
			}
			foreach(ObjectData objectData in trackData.Ground){
				objectData.ContainerId = 1;
				newTrack.AddObjectPrefabToQueue(objectData);
			}

			List<ObjectData> sourceEnvironmentData;
			// CustomEnvironment uses the track's own environment pieces; any other tag borrows the
			// Environment list of the first TrackData in that tag's pool.
			if(trackData.EnvironmentUsed == TrackSegmentTags.TrackTags.CustomEnvironment){
				sourceEnvironmentData = trackData.Environment;
			}
			else {
				List<TrackData> environmentPool = sortedTrackData[trackData.EnvironmentUsed];
				if(environmentPool.Count == 0) {
					throw new UnityException("Missing environment :" + trackData.EnvironmentUsed.ToString());
				}
				sourceEnvironmentData = environmentPool[0].Environment;
			}
			foreach(ObjectData objectData in sourceEnvironmentData){
				objectData.ContainerId = 2;
				newTrack.AddObjectPrefabToQueue(objectData);
			}
			newTrack.GroundSegments = trackData.Ground.Count;

			newTrack.BottomEdge = trackData.BottomEdge;
			newTrack.TopEdge = trackData.TopEdge;
			// Objects are spawned over later frames by the segment's Update, not during this call.
			newTrack.BuildObjects(objectsToSpawnPerTick);
			totalTracksConstructed++;
			return newTrack;
		}
	}
}
