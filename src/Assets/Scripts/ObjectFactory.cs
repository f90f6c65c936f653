/*
 * Turns prefab names into spawned, configured objects for the active level. Awake builds a
 * name-to-prefab table. GetObject first maps the requested name by level and performance mode and
 * spawns the prefab through PoolBoss. It then gives known obstacles, pickups, ramps and track
 * pieces their collision settings and applies the level texture to most of them. GetObject reads
 * the static level and texture that SetActiveLevel sets.
 */
using UnityEngine;
using System.Collections.Generic;
using Rand = UnityEngine.Random;

public class ObjectFactory : Singleton<ObjectFactory> {

	public GameObject SharedAssetForTextureSwap;
	public List<Transform> ObjectPrefabs;
	private Dictionary<string, Transform> transformIds;
	public static Global.Level ActiveLevel;

    public Texture2D CandyTexture;
    public Texture2D JungleTexture;
    public Texture2D SnowTexture;

	public static Texture2D ActiveLevelTexture;

	private static List<string> sideWallNames;

    /// <summary>
    /// Read once in Awake and copied to PizzaObject, so both use the same setting.
    /// </summary>
    private static bool lowPerformanceMode = false;

	public void Awake() 
	{
        lowPerformanceMode = Config.CheckIfInLowPerformanceMode();
        PizzaObject.lowPerformanceMode = lowPerformanceMode;


        // Jungle stays the texture until SetActiveLevel picks another.
        ActiveLevelTexture = JungleTexture;

		// Create lookup table for object prefabs
		if (transformIds == null)
		{
			// If prefabs share a name, only the last one stays in the table.
			transformIds = new Dictionary<string, Transform>();
			foreach (Transform t in ObjectPrefabs)
			{
				transformIds[t.name] = t;
			}
		}


		// These are the candidates for SidewallRandomIso. Each must be a key in the prefab table,
		// because that lookup is not checked.
		sideWallNames = new List<string>();
		sideWallNames.Add("SidewallBump01");
		sideWallNames.Add("SidewallFlat02");
		sideWallNames.Add("SidewallGorge01");
		sideWallNames.Add("SidewallGorge02");
		sideWallNames.Add("SidewallHill01");
		sideWallNames.Add("SidewallMountain");
		sideWallNames.Add("SidewallValley01");

	}

	/// <summary>
	/// A level other than these three keeps the previous texture. Writing
	/// sharedMaterial.mainTexture changes the material itself, so every renderer that shares it
	/// switches at once.
	/// </summary>
	public static void SetActiveLevel(Global.Level level)
	{
		ActiveLevel = level;
		if (level == Global.Level.Candy)
		{
            ActiveLevelTexture = ObjectFactory.Instance.CandyTexture;          
		}
		if (level == Global.Level.Jungle)
		{
            ActiveLevelTexture = ObjectFactory.Instance.JungleTexture;
		}
		if (level == Global.Level.Snow)
		{
            ActiveLevelTexture = ObjectFactory.Instance.SnowTexture;
		}
        ObjectFactory.Instance.SharedAssetForTextureSwap.GetComponent<MeshRenderer>().sharedMaterial.mainTexture = ActiveLevelTexture;
    }
	public GameObject GetObject(string name)
	{
			string objectName = name;
			if (ActiveLevel == Global.Level.Candy)
			{
				if ((name == "Bush1x") || (name == "LeafPlant1x"))
				{
					//switch over to candy already!
					int randomExpansion = UnityEngine.Random.Range(0, 3);
					if (randomExpansion == 0)
					{
                        objectName = "GumdropOrange";
					}
					else if (randomExpansion == 1)
					{
                        objectName = "GumdropRed";
					}
					else
					{
                        objectName = "GumdropBlue";
					}
				}
			}

            // These checks use the requested name, so a Bush1x on the candy level is still dropped
            // here in low performance mode.
            if (lowPerformanceMode)
            {
				if (name == "Bush1x")
				{
					return new GameObject();
				}

                if (name == "WinterFirTree2x")
				{
					// Range(0, 2) gives 0 or 1, so about half the fir trees come back empty.
					int randomExpansion = UnityEngine.Random.Range(0, 2);
					if (randomExpansion == 1)
					{
						return new GameObject();
					}
				}
            }

			if (name == "Pizza")
			{
				if (ActiveLevel == Global.Level.Snow)
				{
					objectName = "WinterGoldfish";
				}
			}

			Transform prefab;
			Transform t;
			if (name == "SidewallRandomIso")
			{
				objectName = sideWallNames[UnityEngine.Random.Range(0, sideWallNames.Count)];
				prefab = transformIds[objectName];
			    t = PoolBoss.Spawn(prefab, Vector3.zero, Quaternion.identity);
			}
			else
			{
				// An unknown name is logged and answered with a new empty GameObject, not null.
				if (!transformIds.ContainsKey(objectName))
				{
					Debug.Log("ObjectFactory :: No key for[" + objectName + "]");
					return new GameObject();
				}
				prefab = transformIds[objectName];
			    // Spawned objects can be reused, so one may already carry a component added on an
			    // earlier spawn; the get-or-add checks below avoid adding a second.
			    t = PoolBoss.Spawn(prefab, Vector3.zero, Quaternion.identity);
			}
			Collidable co;

			// The switch uses the mapped name, so a Pizza turned into WinterGoldfish on the snow
			// level takes the goldfish case.
			switch(objectName)
			{
				case "DuckObstacleRandom":
				case "DuckObstacleMiddle":
		        case "DuckObstacleLeft":
		        	if (t.gameObject.GetComponent<Collidable>() == null)
					{
						co = t.gameObject.AddComponent<Collidable>();
					}
					else
					{
						co = t.gameObject.GetComponent<Collidable>();
					}
		        	co.SideCollisionCausesCrash = false;
			        co.FrontCollisionCausesCrash = true;
			        co.CanSkateOnTop = false;
				break;
								
				case "ShortPillar1x_Random":
				case "LongBlock2x":		        
				case "LongBlock1x":		        
				case "LongBlock3x":
				case "Pillar1x":
				case "ShortPillar1x":
				case "Root1x":
				case "LaneBlocker1x":
				case "WinterBlock1x":
				case "WinterLongBlock1x":
				case "WinterLongBlock2x":
				case "WinterPartyFish1x":
				case "WinterSnowPeepBody1x":
				case "WinterIceShack2x":
				case "WinterCanoe1x":
				case "WinterBigLaneBlocker":
				case "WinterSnowPeep01Body1x":
				case "WinterSnowPeep02Body1x":
				case "WinterSnowPeep03Body1x":
				case "WinterSnowPeep04Body1x":
					if (t.gameObject.GetComponent<Collidable>() == null)
					{
						co = t.gameObject.AddComponent<Collidable>();
					}
					else
					{
						co = t.gameObject.GetComponent<Collidable>();
					}
			        co.SideCollisionCausesCrash = false;
			        co.FrontCollisionCausesCrash = true;
			        co.CanSkateOnTop = true;
			        break;

				case "Pizza":
					// PizzaObject is stored in the Collidable variable, so it derives from
					// Collidable.
					if (t.gameObject.GetComponent<PizzaObject>() == null)
					{
						co = t.gameObject.AddComponent<PizzaObject>();
					}
					else
					{
						co = t.gameObject.GetComponent<PizzaObject>();
					}
			        co.SideCollisionCausesCrash = false;
			        co.FrontCollisionCausesCrash = false;
			        co.CanSkateOnTop = false;
                    co.IsPickup = true;
					co.CustomCoinType = Global.CoinType.Pizza;
				    break;

                // Same as Pizza, except that CustomCoinType is left as it was.
                case "WinterGoldfish":
                    if (t.gameObject.GetComponent<PizzaObject>() == null)
					{
						co = t.gameObject.AddComponent<PizzaObject>();
					}
					else
					{
						co = t.gameObject.GetComponent<PizzaObject>();
					}
			        co.SideCollisionCausesCrash = false;
			        co.FrontCollisionCausesCrash = false;
			        co.CanSkateOnTop = false;
			        co.IsPickup = true;
                    break;

                case "Ramp1x":
                case "WinterRamp1x":
			        if (t.gameObject.GetComponent<Collidable>() == null)
					{
						co = t.gameObject.AddComponent<Collidable>();
					}
					else
					{
						co = t.gameObject.GetComponent<Collidable>();
					}
					// Setting a component's name renames its GameObject to the mapped name.
					co.name = objectName;
			        co.SideCollisionCausesCrash = false;
			        co.FrontCollisionCausesCrash = false;
			        co.CanSkateOnTop = true;
				    co.IsPickup = false;
				    break;

				case "TrackGroundSides":
				case "TrackGround":
			        if (t.gameObject.GetComponent<Collidable>() == null)
					{
						co = t.gameObject.AddComponent<Collidable>();
					}
					else
					{
						co = t.gameObject.GetComponent<Collidable>();
					}
                    co.name = objectName;
			        co.SideCollisionCausesCrash = false;
			        co.FrontCollisionCausesCrash = false;
                    co.CanSkateOnTop = true;
                    co.ObjectCategory = Collidable.Category.Track;
                    break;

				
				default:
                    break;


			}
            // Math.Min keeps Substring in range for names shorter than six characters.
            // WinterGoldfish gives Winter and returns untextured, and so do the names tested next.
            string lv = objectName.Substring(0, System.Math.Min(objectName.Length, 6));
            if (lv == "Winter")
			{
				return t.gameObject;
			}
			else if ((objectName == "Pizza") || (objectName == "WinterFirTree2x") || (objectName == "WinterParkEntry1x"))
			{
				return t.gameObject;
			}
			// Only direct children are iterated, and each must have a MeshRenderer or the
			// assignment throws. Because the shared material is changed, every object that uses it
			// takes the texture, not just this one.
			if (ActiveLevelTexture != null)
			{
				MeshRenderer mr = t.GetComponent<MeshRenderer>();
				if (mr == null)
				{
					foreach (Transform child in t.transform)
					{
						child.GetComponent<MeshRenderer>().sharedMaterial.mainTexture = ActiveLevelTexture;
					}
				}
                else
                {
                    foreach (Transform child in t.transform)
					{
						child.GetComponent<MeshRenderer>().sharedMaterial.mainTexture = ActiveLevelTexture;
					}
                    t.GetComponent<MeshRenderer>().sharedMaterial.mainTexture = ActiveLevelTexture;
                }
            }

			return t.gameObject;
	}
}
