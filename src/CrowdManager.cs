/*
 * Spawns spawnCount crowd members, one every 0.3 seconds. Each is a random prefab from the list,
 * parented under crowdHolder and given the scene references and drink queue. spawnPoint is only
 * drawn as a gizmo here.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CrowdManager : MonoBehaviour
{
    [SerializeField]
    private SceneReferences sceneReferences;

    [SerializeField]
    private Transform crowdHolder;

    [SerializeField]
    private Transform spawnPoint;

    [SerializeField]
    private List<CrowdMember> crowdMemberPrefabs = new List<CrowdMember>();

    [SerializeField]
    private int spawnCount = 1;

    [SerializeField]
    private DrinkQueue drinkQueue;

    private void Start()
    {
        StartCoroutine(Spawn());
    }

    private IEnumerator Spawn()
    {
        // A spawnCount of zero or less spawns nothing. Each pass lowers it by one, so the field
        // ends at 0.
        while (spawnCount > 0)
        {
            yield return new WaitForSeconds(0.3f);
            // The integer overload excludes the maximum, so any list index is valid. With an empty
            // list it returns 0 and the indexing below throws.
            int indexToSpawn = Random.Range(0, crowdMemberPrefabs.Count);

            CrowdMember crowdMember = Instantiate(crowdMemberPrefabs[indexToSpawn], crowdHolder);

            crowdMember.Initialize(sceneReferences, drinkQueue);

            spawnCount--;
        }
    }

    /// <summary>
    /// Marks spawnPoint in the Scene view with a cyan sphere of radius 0.1.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (spawnPoint != null)
        {
            Gizmos.color = Color.cyan;
            Gizmos.DrawSphere(spawnPoint.position, 0.1f);
        }
    }
}
