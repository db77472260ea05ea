/*
 * Starts the remote rate-window settings load when this component awakes.
 */
using UnityEngine;

public class RZ_RateWindowRemoteController : MonoBehaviour 
{
	void Awake()
	{
		RZ_RateLoader.Run ("https://promo.example/App/Android/SuperABC/SuperABCPromo_Release_1.0.0.json");
	}
}
