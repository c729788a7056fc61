/*
 * Truck selection screen with a coin shop. Truck 1 is always available; trucks 2 and 3 stay locked
 * while PlayerPrefs c2Lock and c3Lock are 1, and OnYes unlocks them for 1000 or 2000 coins taken
 * from dineroFull. Picking an unlocked truck stores it in Globale.camion_act and loads Nivel;
 * picking a locked one opens the unlock prompt. A rewarded video adds 100 coins: init_video hooks
 * the ad events and loads an ad, Started clears video_terminado, Rewarded sets it, and Closed
 * grants the coins if it is set and then requests the next ad.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GoogleMobileAds.Api;

public class SelectAmbuController : MonoBehaviour {



	public Image ima_cam1;
	public Image ima_cam2;
	public Image ima_cam3;

	public Sprite c1;
	public Sprite c2;
	public Sprite c3;

	public Sprite b1;
	public Sprite b2;
	public Sprite b3;

	public Text dinerito;

	public Text pregunta_precio;
	public GameObject emergente_unlock;
	public GameObject emergente_insuficiente;

	private int moneyActual;
	private int camionActual;

	private int precio_objetivo;

	/// <summary>
	/// Truck 1 flag; it is set false in Start and nothing else assigns it.
	/// </summary>
	private bool esta1bloqueado;

	private bool esta2bloqueado;

	private bool esta3bloqueado;




		// ADS!!!

	private string clave_video;
	RewardBasedVideoAd rewardBasedVideo;
	AdRequest request_v;
	/// <summary>
	/// True only after init_video has registered the handlers; OnDisable unsubscribes only in that
	/// case and clears it.
	/// </summary>
	private bool tiene_publi_video;
	private bool video_terminado;

	// Use this for initialization
	void Start () {

		moneyActual = PlayerPrefs.GetInt ("dineroFull", 0);
		dinerito.text = moneyActual.ToString () + "$";

			esta1bloqueado = false;


			// A key that was never written reads as 1, so trucks 2 and 3 start out locked.
			if (PlayerPrefs.GetInt ("c2Lock", 1) == 1) {
				esta2bloqueado = true;
			} else {
				esta2bloqueado = false;
			}

		if (PlayerPrefs.GetInt ("c3Lock", 1) == 1) {
			esta3bloqueado = true;
		} else {
			esta3bloqueado = false;
		}

		camionActual =  Globale.camion_act;

		inicia_camiones ();


		init_video ();

	}

	private void init_video() {

		// Without a connection no handler is registered and rewardBasedVideo stays unset; OnVideo
		// calls init_video again once online.
		if (!AndroidNativeFunctions.isConnectInternet ()) {

			tiene_publi_video = false;
			return;
		}

		tiene_publi_video =  true;
		clave_video =  "YOUR_REWARDED_AD_UNIT_ID";
		rewardBasedVideo = RewardBasedVideoAd.Instance;

		rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded_v;
		rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad_v;
		rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened_v;
		rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted_v;
		rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded_v;
		rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed_v;
		rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication_v;

		RequestRewardedVideo ();
	}


	private void RequestRewardedVideo()
	{
		
		request_v = new GoogleMobileAds.Api.AdRequest.Builder()
			.Build();
		rewardBasedVideo.LoadAd(request_v, clave_video);
	}

	//video

	public void HandleRewardBasedVideoLoaded_v(object sender, System.EventArgs args)
	{
		print("HandleRewardBasedVideoLoaded event received");

	}

	public void HandleRewardBasedVideoFailedToLoad_v(object sender, AdFailedToLoadEventArgs args)
	{
		print(
			"HandleRewardBasedVideoFailedToLoad event received with message: "
			+ args.Message);

		// A failed load immediately requests another ad.
		RequestRewardedVideo ();

	}

	public void HandleRewardBasedVideoOpened_v(object sender, System.EventArgs args)
	{
		print("HandleRewardBasedVideoOpened event received");
	}

	public void HandleRewardBasedVideoStarted_v(object sender, System.EventArgs args)
	{
		print("HandleRewardBasedVideoStarted event received");

		// Reset at the start of each video, so only a Rewarded event from this showing pays out.
		video_terminado =  false;

	}

	public void HandleRewardBasedVideoClosed_v(object sender, System.EventArgs args)
	{
		print("HandleRewardBasedVideoClosed event received");

		// The next ad is requested on every close, whether or not the reward was earned.
		RequestRewardedVideo ();

		if (video_terminado) {
			
			video_terminado = false;

			emergente_unlock.SetActive (false);

			emergente_insuficiente.SetActive (false);

			// For example, 250 coins become 350, stored under dineroFull and shown with a $
			// suffix.
			moneyActual += 100;

			PlayerPrefs.SetInt ("dineroFull", moneyActual);

			dinerito.text = moneyActual.ToString() + "$";
		} else {

			emergente_unlock.SetActive (false);

			emergente_insuficiente.SetActive (false);
		}


	}

	public void HandleRewardBasedVideoRewarded_v(object sender, Reward args)
	{
		string type = args.Type;
		double amount = args.Amount;
		print(
			"HandleRewardBasedVideoRewarded event received for "
			+ amount.ToString() + " " + type);

		// Closed checks this flag, so the coins are added when the ad closes rather than here.
		video_terminado =  true;
	}

	public void HandleRewardBasedVideoLeftApplication_v(object sender, System.EventArgs args)
	{
		print("HandleRewardBasedVideoLeftApplication event received");
	}

	void OnDisable(){

		if (tiene_publi_video) {
			tiene_publi_video = false;
			rewardBasedVideo.OnAdLoaded -= HandleRewardBasedVideoLoaded_v;
			rewardBasedVideo.OnAdFailedToLoad -= HandleRewardBasedVideoFailedToLoad_v;
			rewardBasedVideo.OnAdOpening -= HandleRewardBasedVideoOpened_v;
			rewardBasedVideo.OnAdStarted -= HandleRewardBasedVideoStarted_v;
			rewardBasedVideo.OnAdRewarded -= HandleRewardBasedVideoRewarded_v;
			rewardBasedVideo.OnAdClosed -= HandleRewardBasedVideoClosed_v;
			rewardBasedVideo.OnAdLeavingApplication -= HandleRewardBasedVideoLeftApplication_v;
		}
	}


	public void OnVideo(){


		if (AndroidNativeFunctions.isConnectInternet ()) {

			// sin internet al empezar: el video se prepara ahora
			if (!tiene_publi_video) {
				init_video ();
			}

			// si ha cargado el video lo muestro
			if (rewardBasedVideo.IsLoaded ()) {

	
				// The coins come later, through the Closed handler.
				rewardBasedVideo.Show ();

				emergente_unlock.SetActive (false);

				emergente_insuficiente.SetActive (false);

			} else {

				// When no ad is ready, another is requested, UnityManager.ForcePub is called and
				// the 100 coins are given right away.
				RequestRewardedVideo ();

				UnityManager.GetActiveUnityManager.ForcePub ();

				moneyActual += 100;
	
				PlayerPrefs.SetInt ("dineroFull", moneyActual);

				dinerito.text = moneyActual.ToString () + "$";

				emergente_unlock.SetActive (false);

				emergente_insuficiente.SetActive (false);
			}



		} else {

			AndroidNativeFunctions.ShowToast ("You need internet connection");
		}

	}

	private void inicia_camiones(){


		if (esta1bloqueado) {
			ima_cam1.sprite = b1;
		} else {
			ima_cam1.sprite =  c1;
		}

		if (esta2bloqueado) {
			ima_cam2.sprite = b2;
		} else {
			ima_cam2.sprite =  c2;
		}

		if (esta3bloqueado) {
			ima_cam3.sprite = b3;
		} else {
			ima_cam3.sprite =  c3;
		}
	}
	
	// Update is called once per frame
	void Update () {

		//BOTON ATRAS DEL MOVIL
		if (Input.GetKeyUp (KeyCode.Escape)) {
			
			OnBack ();
		}

	}

	public void OnBack(){

		UnityManager.GetActiveUnityManager.LoadSceneMute	("Menu");
	}

	public void OnCamion(int n){

		// Stored before the switch because desbloquea_camion and get_precio_objetivo read
		// camionActual.
		camionActual = n;

		switch (n) {
		
		case 1:
			
			if (!esta1bloqueado) {
			Globale.camion_act =  1;
			SceneManager.LoadScene ("Nivel");
			}
			else {

				desbloquea_camion ();

			}

			break;

		case 2:
			
			if(!esta2bloqueado) {
			Globale.camion_act =  2;
			SceneManager.LoadScene ("Nivel");

			}else {
				
				desbloquea_camion ();

			}

			break;

		case 3:
			
			if(!esta3bloqueado) {
			Globale.camion_act =  3;
			SceneManager.LoadScene ("Nivel");

			}else {
				
				desbloquea_camion ();

			}

			break;

		default:
			break;

		}
	}


	private void desbloquea_camion(){
		
		// Truck 1 is never locked, so only 2 and 3 reach this point; the prompt prices match
		// get_precio_objetivo.
		if (camionActual == 2) {

			pregunta_precio.text = "UNLOCK THIS TRUCK\nFOR 1000 COINS?";
		} else if (camionActual == 3) {
			
			pregunta_precio.text = "UNLOCK THIS TRUCK\nFOR 2000 COINS?";

		}

		emergente_unlock.SetActive (true);

		emergente_insuficiente.SetActive (false);

	}


	public void OnYes(){

		precio_objetivo = get_precio_objetivo ();


		// For example, with 1500 coins and truck 2, 1500 >= 1000, so the lock key becomes 0 and
		// 500 coins remain. With 800 coins only the insufficient panel shows.
		if (moneyActual >= precio_objetivo) {
			// es momento de poner descuento y desbloquear el coche

			if (camionActual == 2) {

				esta2bloqueado = false;
				PlayerPrefs.SetInt ("c2Lock", 0);

				muestra_imagen_desbloqueada (2);

			} else if (camionActual == 3) {

				esta3bloqueado = false;
				PlayerPrefs.SetInt ("c3Lock", 0);

				muestra_imagen_desbloqueada (3);
			}


			moneyActual = moneyActual - precio_objetivo;

			PlayerPrefs.SetInt ("dineroFull", moneyActual);

			// Writes both the lock key and the new balance to disk.
			PlayerPrefs.Save ();

			dinerito.text = "" + moneyActual + "$";

			emergente_unlock.SetActive (false);

			emergente_insuficiente.SetActive (false);

		} else {
			emergente_unlock.SetActive (false);

			emergente_insuficiente.SetActive (true);
		}

	}

	public void OnNo_Back() {

		emergente_unlock.SetActive (false);

		emergente_insuficiente.SetActive (false);
	}

	private void muestra_imagen_desbloqueada(int imag){

		if (imag == 1) {
			ima_cam1.sprite = c1;
		} else if (imag == 2) {
			ima_cam2.sprite = c2;
		} else if (imag == 3) {
			ima_cam3.sprite = c3;
		}
	}

	private int get_precio_objetivo(){

		// Any truck other than 2 or 3 costs 0.
		int precio = 0;

		switch (camionActual) {

		case 2:
			precio =  1000;
			break;

		case 3:
			precio =  2000;
			break;


		default:
			break;

		}

		return precio;

	}

}
