using UnityEngine;

public class ServiceStarter : MonoBehaviour {

    public GameObject PrefabCoreServices;
    public GameObject PrefabAdsController;

    void Awake()
    {
        if (CoreServices.Instance == null)
        {
            GameObject go = (GameObject) Instantiate(PrefabCoreServices, Vector3.zero, Quaternion.identity);   
        }

        if(AdsController.Instance == null)
        {
            GameObject go2 = (GameObject) Instantiate(PrefabAdsController, Vector3.zero, Quaternion.identity);
        }
    }
}
