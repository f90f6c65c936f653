/*
 * Holds one built track segment and spawns its pieces over several frames. TrackManager binds
 * three child containers, queues ObjectData entries and calls BuildObjects. Each Update then pulls
 * up to ObjectsToSpawnPerTick entries, takes an instance from the ObjectFactory singleton, places
 * it in the container named by ContainerId and records it in ActiveChildObjects. Despawn hands
 * those instances to PoolBoss and destroys the segment root.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game.Track.Data;

namespace Game.Track {
	public class TrackSegment : MonoBehaviour {
		public float TopEdge;
		public float BottomEdge;

		private int ObjectsToSpawnPerTick = 1;
		private Dictionary<int, Transform> containers = new Dictionary<int, Transform>();
		public int GeneratedId {get ; set ;}
		public int GroundSegments;
		private int disposalCountdown = 30;
		public static float PlayerWorldPositionZ = 0;
		private bool buildObjects = false;
		private Queue<Transform> disposalQueue = new Queue<Transform>(); 
		private Queue<ObjectData> spawnQueue = new Queue<ObjectData>();

		private SortedList<ObjectData, float> sortedObjectList = new SortedList<ObjectData, float>();

		public List<Transform> ActiveChildObjects = new List<Transform>();
		private Transform removeChild;
		private Dictionary<Transform, float> objectWorldPositions = new Dictionary<Transform, float>();

		public void BindContainer(int id, Transform container) {
			containers[id] = container;
		}
		
		void Start () {
			disposalQueue = new Queue<Transform>();
		}

		void Update () {
			// while building, process ObjectsToSpawnPerTick queued objects per update.
			if(buildObjects){
				// Every dequeued entry uses one slot of this budget, even a random variant that
				// ends up not spawned, so a tick can place fewer objects than the budget.
				int number = ObjectsToSpawnPerTick;
				while(number>0){
					number--;
					ProcessObjectQueue();
				}
			}
		}
		private void ProcessObjectQueue(){
			if(spawnQueue.Count == 0){
				buildObjects = false;
				return;
			}
			
			GameObject newChild;
			ObjectData nextObject = spawnQueue.Dequeue();
            string PrefabName = nextObject.PrefabName;
            // Random.Range(0, 2) on ints yields 0 or 1, so about half of these entries spawn as
            // the plain prefab and the rest are dropped.
            if (PrefabName == "LongBlock2x_Random")
            {
                int number = UnityEngine.Random.Range(0, 2);
                if (number == 1)
                {
                    PrefabName = "LongBlock2x";
                }
                else
                {
                    return;
                }
            }
            if (PrefabName == "ShortPillar1x_Random")
            {
                int number = UnityEngine.Random.Range(0, 2);
                if (number == 1)
                {
                    PrefabName = "ShortPillar1x";
                }
                else
                {
                    return;
                }
            }
            newChild = Singleton<ObjectFactory>.Instance.GetObject(PrefabName);
             
			Transform objectTransform = newChild.transform;
			// ContainerId must have been bound with BindContainer, or the lookup throws.
			objectTransform.parent = containers[nextObject.ContainerId];
			objectTransform.localPosition = nextObject.Position;
			objectTransform.localScale = nextObject.Scale;
			// Position and scale are local to the container, while rotation is set in world space.
			objectTransform.rotation = nextObject.Rotation;

            if (PrefabName == "Tree2x" || PrefabName == "Tree3x")
            {
                Vector3 theRotation = objectTransform.eulerAngles;
                // Adds a random whole-degree yaw from 0 to 359 to trees.
                theRotation.y += UnityEngine.Random.Range(0, 360);
                objectTransform.eulerAngles = theRotation;
            }

            Collidable myCollidable = newChild.GetComponent<Collidable>();
			if(myCollidable != null){
				// Lets a collidable piece report which segment it belongs to through GeneratedId.
				myCollidable.TrackOwnerId = GeneratedId;
			}
            // Stops building as soon as the last entry spawns, instead of waiting for an empty
            // dequeue on the next frame.
            if (spawnQueue.Count == 0)
            {
                buildObjects = false;
            }
            objectWorldPositions[objectTransform] = objectTransform.position.z;
			ActiveChildObjects.Add(objectTransform);
		}

		public void AddObjectPrefabToQueue(ObjectData objectData){
			spawnQueue.Enqueue(objectData);
		}

		public void BuildObjects(int objectsSpawnedPerTick = 1){
			buildObjects = true;
			ObjectsToSpawnPerTick = objectsSpawnedPerTick;
		}
		public void Despawn() {
            
            foreach(Transform obj in this.ActiveChildObjects)
            {
                if (obj!= null)
                {
                    PoolBoss.Despawn(obj);
                }
            }
            ActiveChildObjects.Clear();
            // The list is gone after this, so nothing may touch ActiveChildObjects once the
            // segment is despawned; TrackManager removes the segment from its list first.
            ActiveChildObjects = null;
            Destroy(this.gameObject);

        }	
		/// <summary>
		/// Destroys the segment root one second after being started as a coroutine.
		/// </summary>
		IEnumerator DestroyTrackContainer(){
			yield return new WaitForSeconds(1.0f);
			Destroy(this.gameObject);
		}

	}

}
