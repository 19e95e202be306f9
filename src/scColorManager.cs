/*
 * Maps colour indices and one-letter codes to Unity colours. getColorRama serves the indices -1 to
 * 6 with a chosen alpha, and GetColor serves the letter codes; both fall back to white.
 */
using UnityEngine;

public class scColorManager : MonoBehaviour {
    /// <summary>
    /// The opaque form of the lookup, with alpha 1.
    /// </summary>
    public static Color getColorRama(int aRama) {
        return getColorRama(aRama, 1f);
    }
    public static Color getColorRama(int aRama, float alpha) {
        // White is the fallback kept for any index outside -1..6, after the error is logged.
        Color color = new Color(1f, 1f, 1f, alpha);
        switch (aRama) {
            case (-1):
                color = new Color(100f / 255f, 0f, 255f / 255f, alpha);
                break;
            case 0:
                color = new Color(1f, 1f, 1f, alpha);
                break;
            case 1:
                color = new Color(0f, 0f, 1f, alpha);
                break;
            case 2:
                color = new Color(1f, 0f, 0f, alpha);
                break;
            case 3:
                color = new Color(1f, 1f, 0f, alpha);
                break;
            case 4:
                color = new Color(0f, 1f, 0f, alpha);
                break;
            case 5:
                // Index 5 gives the same orange as code O, and index 6 the same purple as code V;
                // for example, getColorRama(5, 0.5f) is (1, 0.549, 0, 0.5).
                color = new Color(1f, 140f / 255f, 0f, alpha);
                break;
            case 6:
                color = new Color(163f / 255f, 73f / 255f, 164f / 255f, alpha);
                break;
            default:
                Debug.Log("ERROR scColorManager. Rama indefinida: (" + aRama + ")");
                break;
        }
        return color;
    }

    public static Color GetColor(string aCodigoColor) {
        // Unknown or null codes return white with no log, the same result as W.
        Color resultado = Color.white;
        switch (aCodigoColor) {
            case "W":
                resultado = Color.white;
                break;
            case "R":
                resultado = Color.red;
                break;
            case "G":
                resultado = Color.green;
                break;
            case "B":
                resultado = Color.blue;
                break;
            case "O":
                resultado = new Color(255f / 255f, 140f / 255f, 0f);
                break;
            case "V":
                resultado = new Color(163f / 255f, 73f / 255f, 164f / 255f);
                break;
            case "Y":
                resultado = new Color(1f, 1f, 0f);
                break;
        }
        return resultado;
    }
}
