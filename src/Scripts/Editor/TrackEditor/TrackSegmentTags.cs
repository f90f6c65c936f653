/*
 * Component on a track prefab holding the tags and the environment tag that the exporter copies
 * into each TrackData.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrackSegmentTags : MonoBehaviour {
	/// <summary>
	/// XmlSerializer writes these by name, so renaming a member breaks reading existing track XML,
	/// while reordering does not.
	/// </summary>
	public enum TrackTags {
		Caves,
		Boxcars,
		Pillars,
		Awesome,
		Easy,
		Hard,
		Starter,
		SnowLevelStart,
		SnowLevelEasy,
		SnowLevelIceCave,
		SnowLevelVillage,
		EnvironmentWinterGeneric, // 11
		EnvironmentWinterLake,
		EnvironmentWinterVillage,
		EnvironmentWinterLow,
		EnvironmentWinterPit,
		EnvironmentWinterGenericStones,
		EnvironmentWinterForest, // 17
		CustomEnvironment, //18
		SnowLevelTowers,
		SnowLevelBoxcars,
		SnowLevelIceLake,
		SnowLevelHard,
	}
	public List<TrackTags> Tags;
	public TrackTags EnvironmentTag;
	
	void Start () {
		
	}
	void Update () {
	
	}
}
