/*
 * Runs the second gameplay scene. On Start it shows the truck body chosen in Globale.camion_act,
 * stores a per-level value in Globale.tiempo_juego, shows one of five random paths and starts the
 * blinking lights. It then either freezes for the info dialog (Globale.tiene_info) until OnOk, or
 * starts the siren. Update handles Escape pause and resume, keeps the siren in step with
 * Globale.juego_pausado and spins target. finaliza_nivel ends the level: for any level but 12 it
 * shows loading and, one second later, Update loads Game; level 12 returns to Inicio.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Runtime.InteropServices; // para llamar DLLs nativas

public class Juego2Controller : MonoBehaviour{

	public ParticleSystem humo;
	public GameObject panel_pausa;
	public GameObject coche1;
	public GameObject coche2;
	public GameObject coche3;
	public Rigidbody cochecete;
	public GameObject loading;
	/// <summary>
	/// Set by _wait after the delay and cleared by Update before it calls LoadSceneAsync, so the
	/// scene load is requested only once.
	/// </summary>
	private bool esta_cargado =  false;
	public Transform target;
	public GameObject luz_1;
	public GameObject luz_2;
	public GameObject luz_general;
	private bool estan_encendidas = false;
	private bool ha_pulsado = false;
	public GameObject dialogo_info;


	public AudioSource sirena;
	public AudioSource win;
	public AudioSource lose;


	public Text txt_nivel;
	private int nivelActual;


	public GameObject cami1;
	public GameObject cami2;
	public GameObject cami3;
	public GameObject cami4;
	public GameObject cami5;

	private bool es_primera_pasada =  true;

	public Text bt_next;


	void Start (){
		Time.timeScale =  1;
		inicia_cuerpo ();




		Globale.tiempo_juego =  establece_tiempos ();
		Globale.juego_pausado =  false;
		Globale.juego_completado =  false;
		anima_luces ();
		estan_encendidas =  false;

		// The blinking coroutine is already running, but WaitForSeconds uses scaled time, so with
		// timeScale 0 the lights hold still until OnOk resumes the game.
		if (Globale.tiene_info) {
			Time.timeScale =  0;
			AudioListener.volume =  0;
			Globale.juego_pausado =  true;
			detiene_sonido (sirena);
		} else {
			
			Time.timeScale =  1;
			AudioListener.volume =  1;
			Globale.juego_pausado =  false;
			reproduce_sonido (sirena);
		}



		nivelActual = Globale.nivel_act;
		txt_nivel.text = nivelActual + "";

		// Levels 12 and above label the next button GAME OVER, in line with finaliza_nivel sending
		// level 12 back to Inicio.
		if (nivelActual > 11)
			bt_next.text = "GAME OVER";
		
		establece_camino ();

	}

	private void oculta_caminos(){
		
		cami1.SetActive (false);
		cami2.SetActive (false);
		cami3.SetActive (false);
		cami4.SetActive (false);
		cami5.SetActive (false);
	}

	private void establece_camino(){

		oculta_caminos ();

		// Integer Random.Range excludes its max, so this yields 1 to 5, one value per path object.
		int camino_alea = UnityEngine.Random.Range (1, 6);
		
		switch (camino_alea) {

		case 1:
			
			cami1.SetActive (true);
			
			break;

		case 2:
			
			cami2.SetActive (true);
			
			break;

		case 3:
			
			cami3.SetActive (true);
			
			break;

		case 4:
			
			cami4.SetActive (true);

			break;

		case 5:
			
			cami5.SetActive (true);
			
			break;

		default:
			
			cami1.SetActive (true);

			break;

		}


	}


	private void reproduce_sonido(AudioSource soni){
		// If already playing, the clip restarts from the beginning; when Globale.sonido is off
		// nothing plays at all.
		if (Globale.sonido) {
			if (soni.isPlaying) {

				soni.Stop ();
			}
			soni.Play ();
		}
	}

	private void detiene_sonido(AudioSource soni){
		if (soni.isPlaying)
			soni.Stop ();
	}

	private void enciende_sirena(){
		estan_encendidas =  true;
		luz_general.SetActive (true);
	}

	private void apaga_sirena(){
		ha_pulsado = false;
		estan_encendidas =  false;
		luz_general.SetActive (false);
	}

	private void silencia_sirena(){
		luz_general.SetActive (false);
	}

	void anima_luces(){
		StartCoroutine (parpadea ());

	}

	IEnumerator parpadea(){
		while (true) {
			luz_1.SetActive (true);
			luz_2.SetActive (false);

			yield return new WaitForSeconds (0.2f);

			luz_1.SetActive (false);
			luz_2.SetActive (true);

			yield return new WaitForSeconds (0.2f);
		}

	}

	private int  establece_tiempos(){

		// This is the fallback for levels outside 1–12. Level 1 gets 140 and each later level gets
		// less, down to 60 at level 12.
		int tiempo =  120;
		switch (Globale.nivel_act) {
		case 1:
			tiempo =  140;
			break;

		case 2:
			tiempo =  130;
			break;

		case 3:
			tiempo =  120;
			break;

		case 4:
			tiempo =  110;
			break;

		case 5:
			tiempo =  100;
			break;

		case 6:
			tiempo =  90;
			break;

		case 7:
			tiempo =  85;
			break;

		case 8:
			tiempo =  80;
			break;

		case 9:
			tiempo =  75;
			break;

		case 10:
			tiempo =  70;
			break;

		case 11:
			tiempo =  65;
			break;

		case 12:
			tiempo =  60;
			break;

		}

		return tiempo;
	}

	private void inicia_cuerpo(){

		// For a camion_act other than 1–3, the bodies keep whatever active state the scene had.
		switch (Globale.camion_act) {
		case 1:
			desactiva_todos_cuerpos ();
			coche1.SetActive (true);
			break;

		case 2:
			desactiva_todos_cuerpos ();
			coche2.SetActive (true);
			break;

		case 3:
			desactiva_todos_cuerpos ();
			coche3.SetActive (true);
			break;

		default:
			break;
		}
	}

	private void desactiva_todos_cuerpos(){
		coche1.SetActive (false);
		coche2.SetActive (false);
		coche3.SetActive (false);

	}

	void Update () {

		// controlado por la tecla del movil
		if (Input.GetKeyUp (KeyCode.Escape)) {
			if (!Globale.juego_pausado) {
				// While loading is shown Escape does nothing, so the one-second scaled
				// WaitForSeconds in _wait keeps running.
				if (!loading.activeInHierarchy) {
					pausa_juego ();
				}
			} else {
				restaura_juego ();
			}
		}

		// Runs every frame. While paused the siren is stopped; otherwise it is restarted whenever
		// it is not playing, and only if Globale.sonido allows.
		if (Globale.juego_pausado) {
			detiene_sonido (sirena);
		} else {
			if (!sirena.isPlaying) {
				reproduce_sonido (sirena);
			}
		}
			

		/// CUANDO TUDO YE EN ORDEN
		if (esta_cargado) {
			esta_cargado =  false;
			SceneManager.LoadSceneAsync ("Game");
		}


		rotacion ();
	}

	public void OnOk(){

		dialogo_info.SetActive (false);
		Globale.juego_pausado =  false;
		Time.timeScale =  1;
		if (Globale.sonido) {
			AudioListener.volume =  1;
		} else {
			AudioListener.volume =  0;
		}
		reproduce_sonido (sirena);
	}

	public void pausa_juego(){

		Globale.juego_pausado =  true;
		Time.timeScale =  0;
		// Volume is changed only when sound is enabled, so with sound off the listener keeps its
		// current volume.
		if (Globale.sonido) {
			AudioListener.volume =  0;
		}

		if (Globale.vibracion) {
			Vibration.Vibrate (100);
		}


		panel_pausa.SetActive (true);


	}

	public void restaura_juego(){

		Globale.juego_pausado =  false;
		Time.timeScale =  1;
		if (Globale.sonido) {
			AudioListener.volume =  1;
		}
		panel_pausa.SetActive (false);
	}

	public void reinicia_juego(){

		Time.timeScale =  1;
		if (Globale.sonido) {
			AudioListener.volume =  1;
		}
		SceneManager.LoadSceneAsync (SceneManager.GetActiveScene ().name);
	}

	public void exit(){

		Time.timeScale =  1;
		if (Globale.sonido) {
			AudioListener.volume =  1;
		}
		
		SceneManager.LoadSceneAsync ("Inicio");
	}

	public void finaliza_nivel(){

		Time.timeScale = 1;

		// timeScale was set to 1 just above, so the one-second WaitForSeconds started by Wait can
		// elapse.
		if (nivelActual != 12) {

		loading.SetActive (true);

		Wait (1);	

		}else {
			
			SceneManager.LoadSceneAsync ("Inicio");

		}
	}

	public void Wait(float seconds)
	{
		StartCoroutine(_wait(seconds));
	}
	private IEnumerator _wait(float time)
	{
		yield return new WaitForSeconds(time);
		esta_cargado= true;
	}


	private void rotacion(){
		// Turns 720 degrees per second of scaled time around -Z. Time.deltaTime is 0 while paused,
		// so the spin stops too.
		target.Rotate(Vector3.back, 720 * Time.deltaTime);
	}
}
