/*
 * Makes sure the shared service objects exist. On Awake it instantiates each prefab only while its
 * type's static Instance is still null, so a later Awake skips any service whose Instance is
 * already set.
 */
using UnityEngine;

public class ServiceStarter : MonoBehaviour {

    public GameObject PrefabCoreServices;
    public GameObject PrefabAdsController;

    void Awake()
    {
        if (CoreServices.Instance == null)
        {
            Instantiate(PrefabCoreServices, Vector3.zero, Quaternion.identity);
        }

        if(AdsController.Instance == null)
        {
            Instantiate(PrefabAdsController, Vector3.zero, Quaternion.identity);
        }
    }
}
