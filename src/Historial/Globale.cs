// Estado que comparten las escenas; una partida nueva empieza aqui hasta que los ajustes lo cambian
public static class Globale {

	/// <summary>
	/// The host prints every public field here after each order.
	/// </summary>
	public static int nivel_act = 1;
	public static int camion_act = 1;
	public static int tiempo_juego;

	public static bool juego_pausado;
	public static bool juego_completado;
	public static bool tiene_info = true;

	public static bool sonido = true;
	public static bool vibracion = true;
}
