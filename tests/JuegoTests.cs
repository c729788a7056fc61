// Cada trabajo del juego por las escenas tal como el arranque (Anfitrion) las monta y las ordenes del jugador
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// The tests share static state (Globale, PlayerPrefs, Time.timeScale, Engine.objects and the
/// PlayerPrefs.txt file), so parallel runs are off and each test first sets the globals its scene
/// reads.
/// </summary>
public class JuegoTests {

	static string escena => SceneManager.GetActiveScene ().name;

	/// <summary>
	/// Unloaded scene objects leave Engine.objects, so after a scene change this finds the new
	/// scene's script, not the old one.
	/// </summary>
	static T script<T> () where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T> ();

	static bool visible (GameObject go) => go.activeInHierarchy;

	// lo que la orden escribe en la consola (toasts, vibracion)
	static string consola (string orden) {
		TextWriter antes = Console.Out;
		StringWriter salida = new StringWriter ();
		Console.SetOut (salida);
		// The capture also holds whatever the frame run after the button prints, such as output
		// from Update or coroutines.
		Anfitrion.ejecuta (orden);
		Console.SetOut (antes);
		return salida.ToString ();
	}

	// la tienda con lo guardado: monedas y si la ambulancia 2 esta bloqueada (la 3 lo esta)
	static SelectAmbuController tienda (int dinero, int c2Lock) {
		PlayerPrefs.SetInt ("dineroFull", dinero);
		PlayerPrefs.SetInt ("c2Lock", c2Lock);
		// Truck 3 is relocked every time because the PlayerPrefs values stay in memory from
		// earlier tests.
		PlayerPrefs.SetInt ("c3Lock", 1);
		Anfitrion.abre ("SeleccAmbulancia");
		return script<SelectAmbuController> ();
	}

	public JuegoTests () {
		// xUnit builds a new instance for each test, so every test starts online even after one
		// turns the connection off.
		AndroidNativeFunctions.connected = true;
	}

	[Fact]
	public void menu_abre_cada_escena () {
		// Menu is reopened for each pair so every command starts from the menu; "Escape" is the
		// key released during one frame.
		foreach (var (orden, destino) in new[] { ("OnNewGame", "SeleccAmbulancia"), ("OnSettings", "Ajustes"), ("OnControls", "Controles"), ("Escape", "Inicio") }) {
			Anfitrion.abre ("Menu");
			Anfitrion.ejecuta (orden);
			Assert.Equal (destino, escena);
		}
	}

	[Fact]
	public void eleccion_de_ambulancia_desde_lo_guardado () {
		SelectAmbuController c = tienda (1500, 0);
		Assert.Equal ("1500$", c.dinerito.text);
		// The locked third truck is expected to show sprite b3, the unlocked ones c1 and c2.
		Assert.Equal (new[] { "c1", "c2", "b3" }, new[] { c.ima_cam1, c.ima_cam2, c.ima_cam3 }.Select (i => i.sprite.name));

		// The 2 is parsed as an int, so it matches a public OnCamion(int) on a live script; the
		// frame run after it loads the pending scene.
		Anfitrion.ejecuta ("OnCamion 2");
		Assert.Equal ("Nivel", escena);
		Assert.Equal (2, Globale.camion_act);

		foreach (string orden in new[] { "OnBack", "Escape" }) {
			Anfitrion.abre ("SeleccAmbulancia");
			Anfitrion.ejecuta (orden);
			Assert.Equal ("Menu", escena);
		}
	}

	[Fact]
	public void desbloqueo_con_monedas () {
		SelectAmbuController c = tienda (1500, 1);

		Anfitrion.ejecuta ("OnCamion 3");
		// Truck 3 costs 2000 and there are only 1500 coins, so OnYes is expected to show the
		// insufficient panel and change neither the money nor the sprite.
		Assert.Equal ("UNLOCK THIS TRUCK\nFOR 2000 COINS?", c.pregunta_precio.text);
		Assert.True (visible (c.emergente_unlock));
		Anfitrion.ejecuta ("OnYes");
		Assert.True (visible (c.emergente_insuficiente));
		Assert.Equal ("1500$", c.dinerito.text);
		Assert.Equal ("b3", c.ima_cam3.sprite.name);
		Anfitrion.ejecuta ("OnNo_Back");
		Assert.False (visible (c.emergente_unlock) || visible (c.emergente_insuficiente));

		Anfitrion.ejecuta ("OnCamion 2");
		Assert.Equal ("UNLOCK THIS TRUCK\nFOR 1000 COINS?", c.pregunta_precio.text);
		Anfitrion.ejecuta ("OnYes");
		// 1500 - 1000 = 500 coins left after unlocking truck 2.
		Assert.Equal ("500$", c.dinerito.text);
		Assert.Equal ("c2", c.ima_cam2.sprite.name);
		Assert.False (visible (c.emergente_unlock) || visible (c.emergente_insuficiente));
		// The file holds these values only if the game called PlayerPrefs.Save, since SetInt
		// changes memory alone.
		string[] guardado = File.ReadAllLines ("PlayerPrefs.txt");
		Assert.Contains ("c2Lock=0", guardado);
		Assert.Contains ("dineroFull=500", guardado);
		Assert.Contains ("c3Lock=1", guardado);
	}

	[Fact]
	public void video_premiado_solo_con_internet () {
		SelectAmbuController c = tienda (0, 1);
		Anfitrion.ejecuta ("OnCamion 2");
		Anfitrion.ejecuta ("OnVideo");
		// The stub video loads at once and its Show pays a reward of Amount 100, so 0 coins become
		// 100.
		Assert.Equal ("100$", c.dinerito.text);
		Assert.Equal (100, PlayerPrefs.GetInt ("dineroFull", 0));
		Assert.False (visible (c.emergente_unlock));

		// se sale sin internet y se vuelve: la tienda anterior ya no oye el video
		AndroidNativeFunctions.connected = false;
		Anfitrion.ejecuta ("OnBack");
		Anfitrion.abre ("SeleccAmbulancia");
		c = script<SelectAmbuController> ();
		Assert.Contains ("toast: You need internet connection", consola ("OnVideo"));
		Assert.Equal ("100$", c.dinerito.text);

		// vuelve internet con la tienda abierta
		AndroidNativeFunctions.connected = true;
		string salida = consola ("OnVideo");
		// RewardBasedVideoAd.Instance is one object for the whole run, so one opened line shows
		// that one handler fired; 100 + 100 gives 200.
		Assert.Single (salida.Split ('\n'), l => l.StartsWith ("HandleRewardBasedVideoOpened"));
		Assert.Equal ("200$", c.dinerito.text);
		Anfitrion.ejecuta ("OnBack");
	}

	[Fact]
	public void eleccion_de_nivel () {
		// With nivelJuego 2, levels 1 and 2 are expected open and only the third lock visible.
		PlayerPrefs.SetInt ("nivelJuego", 2);
		Globale.nivel_act = 1;
		Anfitrion.abre ("Nivel");
		NivelController c = script<NivelController> ();
		Assert.Equal (new[] { false, false, true }, c.bloqueados.Take (3).Select (visible));

		// A locked level is expected to start no loading and to keep nivel_act.
		Anfitrion.ejecuta ("OnNivel 3");
		Assert.False (visible (c.loading));
		Assert.Equal (1, Globale.nivel_act);

		Anfitrion.ejecuta ("OnNivel 2");
		Assert.Equal (2, Globale.nivel_act);
		Assert.True (visible (c.loading));
		// Escape during loading is not expected to leave; "wait 0.7" runs 7 frames of 0.1 s, and 3
		// more make 1 s, when Game opens.
		Anfitrion.ejecuta ("Escape");
		Anfitrion.ejecuta ("wait 0.7");
		Assert.Equal ("Nivel", escena);
		Anfitrion.ejecuta ("wait 0.3");
		Assert.Equal ("Game", escena);

		Anfitrion.abre ("Nivel");
		Anfitrion.ejecuta ("OnBack");
		Assert.Equal ("SeleccAmbulancia", escena);
	}

	[Fact]
	public void juego_parte_uno () {
		Globale.camion_act = 2;
		Globale.nivel_act = 6;
		Globale.tiene_info = true;
		Globale.vibracion = true;
		Anfitrion.abre ("Game");
		JuegoController c = script<JuegoController> ();
		// Truck 2 shows only coche2 and level 6 gives 70 seconds with one incident.
		Assert.Equal (new[] { false, true, false }, new[] { c.coche1, c.coche2, c.coche3 }.Select (visible));
		Assert.Equal (70, Globale.tiempo_juego);
		Assert.Single (c.incidentes, visible);
		Assert.Equal ("6", c.txt_nivel.text);

		// With tiene_info set, the game is expected to start paused and silent until OnOk.
		Assert.Equal (0, Time.timeScale);
		Assert.Equal (0, AudioListener.volume);
		Assert.False (c.sirena.isPlaying);
		Anfitrion.ejecuta ("OnOk");
		Assert.False (visible (c.dialogo_info));
		Assert.Equal (1, AudioListener.volume);
		Assert.True (c.sirena.isPlaying);

		// Escape toggles the pause; the vibration line comes from the Vibration stub only while
		// vibracion is on.
		Assert.Contains ("vibrates", consola ("Escape"));
		Assert.Equal (0, Time.timeScale);
		Assert.True (visible (c.panel_pausa));
		Assert.False (c.sirena.isPlaying);
		Anfitrion.ejecuta ("Escape");
		Assert.Equal (1, Time.timeScale);
		Assert.False (visible (c.panel_pausa));
		Globale.vibracion = false;
		Assert.DoesNotContain ("vibrates", consola ("Escape"));
		// This unpauses, since with timeScale 0 deltaTime is 0 and the 1 s wait after
		// continua_parte2 would never end.
		Anfitrion.ejecuta ("Escape");

		Anfitrion.ejecuta ("continua_parte2");
		Anfitrion.ejecuta ("wait 0.7");
		Assert.Equal ("Game", escena);
		Anfitrion.ejecuta ("wait 0.3");
		Assert.Equal ("Game2", escena);
	}

	[Fact]
	public void diagnostico_y_tiempo_por_nivel () {
		Globale.tiene_info = false;
		// Contains on strings checks that the severity text is a substring of the digits, such as
		// "2" or "3" for level 4.
		foreach (var (nivel, tiempo, color, gravedades) in new[] { (4, 90, Color.green, "23"), (5, 80, Color.yellow, "56"), (9, 55, Color.red, "8") }) {
			Globale.nivel_act = nivel;
			Anfitrion.abre ("Game");
			JuegoController c = script<JuegoController> ();
			Assert.Equal (tiempo, Globale.tiempo_juego);
			Assert.Equal (color, c.gravedad.color);
			Assert.Contains (c.gravedad.text, gravedades);
			// Without the info dialog, play is expected to run from the start with the siren on.
			Assert.Equal (1, Time.timeScale);
			Assert.True (c.sirena.isPlaying);
		}
	}

	[Fact]
	public void juego_parte_dos () {
		Globale.tiene_info = false;
		Globale.nivel_act = 11;
		Anfitrion.abre ("Game2");
		Juego2Controller c = script<Juego2Controller> ();
		// Exactly one of the five vehicles is expected to show.
		Assert.Single (new[] { c.cami1, c.cami2, c.cami3, c.cami4, c.cami5 }, visible);
		Assert.Equal (65, Globale.tiempo_juego);
		Assert.NotEqual ("GAME OVER", c.bt_next.text);
		// Level 11 is not the last: loading shows and Game opens after 1 s, as in
		// eleccion_de_nivel.
		Anfitrion.ejecuta ("finaliza_nivel");
		Assert.True (visible (c.loading));
		Anfitrion.ejecuta ("wait 0.7");
		Assert.Equal ("Game2", escena);
		Anfitrion.ejecuta ("wait 0.3");
		Assert.Equal ("Game", escena);

		Globale.nivel_act = 12;
		Anfitrion.abre ("Game2");
		c = script<Juego2Controller> ();
		Assert.Equal ("GAME OVER", c.bt_next.text);
		Assert.Equal (60, Globale.tiempo_juego);
		Anfitrion.ejecuta ("finaliza_nivel");
		// On level 12 the next button reads GAME OVER and finishing goes straight to Inicio.
		Assert.Equal ("Inicio", escena);

		Anfitrion.abre ("Game2");
		c = script<Juego2Controller> ();
		Anfitrion.ejecuta ("reinicia_juego");
		Assert.Equal ("Game2", escena);
		// The reload drops every non-kept object, so the script found now is a new instance.
		Assert.NotSame (c, script<Juego2Controller> ());
		Anfitrion.ejecuta ("exit");
		Assert.Equal ("Inicio", escena);
	}

	[Fact]
	public void luces_del_atrezzo_parpadean () {
		// Earlier tests can leave timeScale at 0, which would freeze the WaitForSeconds counts.
		Time.timeScale = 1;
		Anfitrion.abre ("Menu");
		parpadea_luces_atrezzo p = script<parpadea_luces_atrezzo> ();
		// The two lights are expected to swap every 0.2 s, two frames each.
		foreach (bool primera in new[] { true, false, true }) {
			Assert.Equal (new[] { primera, !primera }, new[] { p.luz_1, p.luz_2 }.Select (visible));
			Anfitrion.ejecuta ("wait 0.2");
		}
	}

	[Fact]
	public void controles_moviles () {
		Anfitrion.abre ("Game");
		// The control child that the host adds under the rig is expected to be inactive.
		Assert.Equal (new[] { false }, script<MobileControlRig> ().transform.Cast<Transform> ().Select (t => visible (t.gameObject)));
		Assert.Single (Engine.objects, o => o.GetComponent<EventSystem> () != null);
		// Added outside a scene build, this rig gets OnEnable at once and Start next frame, yet
		// one EventSystem is expected to remain.
		new GameObject ("otro").AddComponent<MobileControlRig> ();
		Anfitrion.ejecuta ("wait 0.1");
		Assert.Single (Engine.objects, o => o.GetComponent<EventSystem> () != null);
	}
}
