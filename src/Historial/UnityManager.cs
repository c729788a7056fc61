using UnityEngine;
using UnityEngine.SceneManagement;
using GoogleMobileAds.Api;

// Vive entre escenas: carga escenas y muestra la publicidad
public class UnityManager : MonoBehaviour {

	private string clave_pub = "YOUR_INTERSTITIAL_AD_UNIT_ID";

	public static UnityManager GetActiveUnityManager {
		get {
			// When no active UnityManager exists, a new one is made; its OnEnable keeps it across
			// scene loads.
			UnityManager activo = FindObjectOfType<UnityManager> ();
			if (activo == null) {
				activo = new GameObject ("UnityManager").AddComponent<UnityManager> ();
			}
			return activo;
		}
	}

	void OnEnable () {
		DontDestroyOnLoad (gameObject);
	}

	// carga la escena sin sonido propio (boton atras)
	public void LoadSceneMute (string escena) {
		SceneManager.LoadScene (escena);
	}

	// publicidad a pantalla completa, en cuanto carga
	public void ForcePub () {
		InterstitialAd pub = new InterstitialAd (clave_pub);
		// Shown only once loaded; each call makes a new ad.
		pub.OnAdLoaded += (sender, args) => pub.Show ();
		pub.LoadAd (new AdRequest.Builder ().Build ());
	}
}
