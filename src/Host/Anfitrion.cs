// El arranque: esta consola hace la parte de Unity. Abre las escenas con sus scripts y sus campos publicos,
// corre los fotogramas y convierte cada linea escrita en el boton o la tecla que el jugador pulsa.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityStandardAssets.CrossPlatformInput;

public static class Anfitrion {

	public const float fotograma = 0.1f;

	// los scripts de este commit que tiene cada escena; Inicio, Ajustes y Controles no tienen ninguno
	static readonly Dictionary<string, Type[]> escenas = new Dictionary<string, Type[]> {
		{ "Menu", new[] { typeof (MenuPrincipalController), typeof (parpadea_luces_atrezzo) } },
		{ "SeleccAmbulancia", new[] { typeof (SelectAmbuController) } },
		{ "Nivel", new[] { typeof (NivelController) } },
		{ "Game", new[] { typeof (JuegoController), typeof (MobileControlRig) } },
		{ "Game2", new[] { typeof (Juego2Controller), typeof (MobileControlRig) } },
	};

	// los paneles que la escena trae ocultos: solo un boton los muestra
	static readonly string[] ocultos = { "loading", "panel_pausa", "emergente_unlock", "emergente_insuficiente", "GO_rota" };

	public static void Main () {
		// This is made outside any scene build, so its OnEnable runs at once and marks it kept. It
		// survives every scene load, and button orders never reach it.
		new GameObject ("UnityManager").AddComponent<UnityManager> ();
		abre ("Menu");
		muestra ();
		string linea;
		while ((linea = Console.ReadLine ()) != null) {
			ejecuta (linea);
			muestra ();
		}
		PlayerPrefs.Save ();
	}

	public static void abre (string escena) {
		// The scene is only queued here. This frame loads it at its end, then runs Start on the
		// new scripts, with no Update yet.
		SceneManager.builder = construye;
		SceneManager.LoadScene (escena);
		Engine.RunFrame (fotograma);
	}

	static void construye (string escena) {
		if (!escenas.TryGetValue (escena, out Type[] scripts)) return;
		foreach (Type tipo in scripts) {
			GameObject go = new GameObject (tipo.Name);
			Component script = go.AddComponent (tipo);
			// Fields are set during the build, before the load sends OnEnable to the new scripts.
			foreach (FieldInfo campo in tipo.GetFields ())
				campo.SetValue (script, crea (campo.FieldType, campo.Name, campo.GetValue (script)));
			if (script is MobileControlRig)
				new GameObject ("control").transform.SetParent (go.transform);
		}
	}

	// lo que la escena pone en un campo publico: un objeto de su tipo con el nombre del campo, sin arte
	static object crea (Type tipo, string nombre, object actual) {
		// The script must have created the array itself. Its length decides how many elements are
		// made, each named like incidentes[0].
		if (tipo.IsArray) {
			Array lista = (Array) actual;
			for (int i = 0; i < lista.Length; i++)
				lista.SetValue (crea (tipo.GetElementType (), nombre + "[" + i + "]", null), i);
			return lista;
		}
		if (tipo == typeof (Sprite))
			return new Sprite { name = nombre };
		GameObject go = new GameObject (nombre);
		// Element names carry their index, so array elements never match ocultos.
		go.SetActive (!ocultos.Contains (nombre));
		if (tipo == typeof (GameObject))
			return go;
		if (tipo == typeof (Transform))
			return go.transform;
		return go.AddComponent (tipo);
	}

	// una orden: "wait 1.5", "Escape" o un boton con su numero ("OnCamion 2"), seguida de un fotograma
	public static void ejecuta (string linea) {
		string[] partes = linea.Trim ().Split (' ');
		if (partes[0] == "wait") {
			float segundos = float.Parse (partes[1], CultureInfo.InvariantCulture);
			// For example, wait 0.7 runs Math.Round(0.7 / 0.1) = 7 frames of 0.1 s each.
			for (int i = 0; i < Math.Round (segundos / fotograma); i++)
				Engine.RunFrame (fotograma);
			return;
		}
		if (partes[0] == "Escape") {
			Engine.RunFrame (fotograma, KeyCode.Escape);
			return;
		}
		// Arguments must parse as int, or int.Parse throws. The method must take exactly those
		// ints, in that order.
		object[] argumentos = partes.Skip (1).Select (p => (object) int.Parse (p)).ToArray ();
		// Only scripts on active, unkept objects are searched, and only methods they declare
		// themselves. The first match runs, then one frame.
		foreach (MonoBehaviour script in Engine.Live<MonoBehaviour> (Engine.objects.Where (o => !o.kept))) {
			MethodInfo boton = script.GetType ().GetMethod (partes[0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			if (boton != null && boton.GetParameters ().Select (p => p.ParameterType).SequenceEqual (argumentos.Select (a => a.GetType ()))) {
				boton.Invoke (script, argumentos);
				Engine.RunFrame (fotograma);
				return;
			}
		}
		Console.WriteLine ("unknown: " + partes[0]);
	}

	static void muestra () {
		Console.WriteLine ("[" + SceneManager.GetActiveScene ().name + "] timeScale " + Time.timeScale + ", volume " + AudioListener.volume);
		Console.WriteLine ("  " + string.Join (", ", typeof (Globale).GetFields ().Select (f => f.Name + " " + f.GetValue (null))));
		foreach (GameObject o in Engine.objects.Where (o => o.activeInHierarchy)) {
			Text texto = o.GetComponent<Text> ();
			Image imagen = o.GetComponent<Image> ();
			AudioSource sonido = o.GetComponent<AudioSource> ();
			Console.WriteLine ("  " + o.name
				+ (texto != null ? " \"" + texto.text.Replace ("\n", " ") + "\"" : "")
				+ (imagen != null ? " " + imagen.sprite?.name : "")
				+ (sonido != null ? (sonido.isPlaying ? " playing" : " silent") : ""));
		}
	}
}
