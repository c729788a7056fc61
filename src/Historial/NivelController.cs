/*
 * Level-select screen. It reads coins (dineroFull) and the highest reached level (nivelJuego,
 * default 1) from PlayerPrefs, turns on all twelve lock overlays, then hides the first nivelActual
 * of them. OnNivel starts a level through Globale.nivel_act, the loading object and a one-second
 * wait, after which Update loads Game.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;

public class NivelController : MonoBehaviour {

	public GameObject loading;
	private bool esta_cargado =  false;
	public Transform target;

	public Text dinerito;
	private int moneyActual;

	private int nivelActual;

	public GameObject[] bloqueados = new GameObject[12];


	void Start () {
		Time.timeScale =  1;

		moneyActual = PlayerPrefs.GetInt ("dineroFull", 0);
		dinerito.text = moneyActual.ToString() + "$";

		nivelActual =  PlayerPrefs.GetInt ("nivelJuego", 1);

		IniciaNiveles ();
		CargaNiveles ();


	}

	public void OnNivel(int n){

		// Only levels up to nivelActual respond; for example, with nivelJuego 3, buttons 4–12 do
		// nothing.
		if (n <= nivelActual) {

		Globale.nivel_act = n;

		loading.SetActive (true);

		Wait (1);
		}
	}

	void IniciaNiveles()
	{
		
		for (int i = 0; i < 12; i++) {

			bloqueados [i].SetActive (true);

		}


	}

	void CargaNiveles(){


		for (int i = 0; i < nivelActual; i++) {

			bloqueados [i].SetActive (false);

		}


		}

			// Update is called once per frame
	void Update () {

		//BOTON ATRAS DEL MOVIL
		if (Input.GetKeyUp (KeyCode.Escape)) {
			// Escape is ignored once loading is shown.
			if(!loading.activeInHierarchy){

				OnBack ();
			}
		}


		/// CUANDO TUDO YE EN ORDEN
		if (esta_cargado) {
			esta_cargado =  false;


			SceneManager.LoadSceneAsync ("Game");
		}


		rotacion ();

	}

	public void OnBack(){
		UnityManager.GetActiveUnityManager.LoadSceneMute	("SeleccAmbulancia");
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

		target.Rotate(Vector3.back, 720 * Time.deltaTime);
	}

}
