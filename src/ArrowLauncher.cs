/*
 * Spawns copies of the projectile prefab endlessly, one every 0.2 to 1 second at random, each
 * shifted up to a quarter unit up or down and sharing the launcher's rotation; ShutDown destroys
 * the whole object, which also ends the spawning coroutine.
 */
using UnityEngine;
using System.Collections;

public class ArrowLauncher : MonoBehaviour, IDisablable
{
    public GameObject projectilePrefab;

	void Start ()
    {
        StartCoroutine( LaunchArrows() );
        transform.localPosition = Vector3.zero;
	}

    IEnumerator LaunchArrows()
    {
        while (true)
        {
            yield return new WaitForSeconds( Random.Range( 0.2f, 1.0f ) );
            var projectile = Instantiate( projectilePrefab );
            projectile.transform.position = transform.position + new Vector3( 0, Random.Range( -0.25f, 0.25f ) );
            projectile.transform.rotation = transform.rotation;
        }
    }

    #region IDisableable functionality
    public void ShutDown()
    {
        Destroy( gameObject );
    }
    #endregion
}
