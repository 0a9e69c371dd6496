/*
 * Merges a GameObject's child meshes into one mesh per material. CombineMesh groups each enabled
 * renderer's submeshes by shared material and destroys the source objects. It then combines each
 * group through MeshCombineUtility. With one material the result goes on _g itself; with several,
 * each material gets a new "combined_mesh" child. When _collider is true, a MeshCollider is added
 * that shares each combined mesh.
 */
using UnityEngine;
using System.Collections;

namespace TileWorld
{
	public class TileWorldCombiner : MonoBehaviour
	{
		public static void CombineMesh(GameObject _g, bool _collider)
		{
            Component[] arrayFilters;
			arrayFilters = _g.GetComponentsInChildren(typeof(MeshFilter));
			// Combined vertices end up in _g's local space: each instance uses _g's world-to-local
			// matrix times the child's local-to-world matrix.
			Matrix4x4 meshTransform = _g.transform.worldToLocalMatrix;
			Hashtable matHash = new Hashtable();
			
            for (int i = 0; i < arrayFilters.Length; i++)
			{
				MeshFilter filter = (MeshFilter)arrayFilters[i];
				Renderer curRenderer = arrayFilters[i].GetComponent<Renderer>();
				
				MeshCombineUtility.MeshInstance combineInstance;
				combineInstance = new MeshCombineUtility.MeshInstance();
				combineInstance.mesh = filter.sharedMesh;
				
				if (curRenderer != null && curRenderer.enabled && combineInstance.mesh != null)
				{
					combineInstance.transform = meshTransform * filter.transform.localToWorldMatrix;
					Material[] materials = curRenderer.sharedMaterials;
					for (int j=0; j < materials.Length; j++)
					{
						// Materials beyond the mesh's submesh count reuse the last submesh; three
						// materials on a two-submesh mesh map to submeshes 0, 1 and 1.
						combineInstance.subMeshIndex = System.Math.Min(j, combineInstance.mesh.subMeshCount - 1);
						
						// matHash maps each material to a list of the instances drawn with it.
						ArrayList objectList = (ArrayList)matHash[materials[j]];
						if (objectList != null)
						{
							objectList.Add(combineInstance);
						}
						else
						{
							objectList = new ArrayList();
							objectList.Add(combineInstance);
							matHash.Add(materials[j], objectList);
						}
					}
					
					// Destroy is deferred and works only in play mode; DestroyImmediate is used in
					// the editor.
					if (Application.isPlaying)
					{
						GameObject.Destroy(curRenderer.gameObject);
					}
					else
					{
						GameObject.DestroyImmediate(curRenderer.gameObject);
					}
				}
			}
			
			foreach(DictionaryEntry _pair in matHash)
			{
				ArrayList objectListEntry = (ArrayList)_pair.Value;
				MeshCombineUtility.MeshInstance[] combineInstances = (MeshCombineUtility.MeshInstance[])objectListEntry.ToArray(typeof(MeshCombineUtility.MeshInstance));
				
				// With a single material, _g's own MeshFilter and MeshRenderer are reused, and
				// added first if missing.
				if (matHash.Count == 1)
				{
					if (_g.GetComponent(typeof(MeshFilter)) == null)
					{
						_g.gameObject.AddComponent(typeof(MeshFilter));
					}
					
					if (!_g.GetComponent("MeshRenderer"))
					{
						_g.gameObject.AddComponent<MeshRenderer>();
					}
					
					MeshFilter thisFilter = (MeshFilter)_g.GetComponent(typeof(MeshFilter));
					if (Application.isPlaying)
					{
						thisFilter.mesh = MeshCombineUtility.Combine(combineInstances);
					}
					else
					{
						thisFilter.sharedMesh = MeshCombineUtility.Combine(combineInstances);
					}
					_g.GetComponent<Renderer>().material = (Material)_pair.Key;
					_g.GetComponent<Renderer>().enabled = true;
					
					if (_collider)
					{
						MeshCollider _current = _g.AddComponent<MeshCollider>();
                        _current.sharedMesh = thisFilter.sharedMesh;
					}
				}
				else
				{
					// The child keeps an identity local transform, so vertices already in _g's
					// local space line up.
					GameObject go_subCombine = new GameObject("combined_mesh");
					go_subCombine.transform.parent = _g.transform;
					go_subCombine.transform.localScale = Vector3.one;
					go_subCombine.transform.localRotation = Quaternion.identity;
					go_subCombine.transform.localPosition = Vector3.zero;
					go_subCombine.AddComponent(typeof(MeshFilter));
					go_subCombine.AddComponent<MeshRenderer>();
					go_subCombine.GetComponent<Renderer>().material = (Material)_pair.Key;
					MeshFilter filterMesh = (MeshFilter)go_subCombine.GetComponent(typeof(MeshFilter));
					filterMesh.sharedMesh = MeshCombineUtility.Combine(combineInstances);
					
					if (_collider)
					{
						MeshCollider _current = go_subCombine.AddComponent<MeshCollider>();
                        _current.sharedMesh = filterMesh.sharedMesh;
					}
				}
			}
		}
	}
}
