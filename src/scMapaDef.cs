/*
 * Reads a level text file from Resources into static fields and serves cell codes, map size and
 * origin from them. CargarNivel parses each line into floors, rows, origin or #DEF definitions. It
 * then reverses each floor's rows and computes the dimensions. The getters read this shared state
 * until the next load replaces it, so every caller sees the most recently loaded level.
 */
using UnityEngine;
using System.Collections.Generic;

public class scMapaDef : MonoBehaviour {

    /// <summary>
    /// mapa[piso][fila] is one row's raw text of '|'-separated cells.
    /// </summary>
    private static List<List<string>> mapa = null;
    private static List<string> definiciones;
    private static int alto;
    private static int ancho;
    private static int largo;
    private static int posicionX;
    private static int posicionZ; 

    public static void CargarNivel(int aRama, int aNivel)
    {
        int piso;

        // Branch followed by a two-digit level: branch 1, level 5 gives "Niveles/Nivel105".
        string path = "Niveles/Nivel" + RamaNivelToString(aRama, aNivel);
        mapa = new List<List<string>>();
        definiciones = new List<string>();
        TextAsset bindata = Resources.Load(path) as TextAsset;
        
        string[] lineasDePath = bindata.text.Split('\n');

        foreach (string linea0 in lineasDePath)
        {
            string linea = linea0.Replace('\r', ' ').Trim();

            // Blank lines and lines whose second character is '#' are skipped.
            if (linea.Trim().Length > 0 && !linea.Substring(1, 1).Equals("#"))
            {
                if (linea.IndexOf("X=") >= 0)
                {
                    // Origin lines take the form "X=10" and "Z=4"; the number starts at index 2.
                    posicionX = int.Parse(linea.Substring(2));
                }
                else if (linea.IndexOf("Z=") >= 0)
                {
                    posicionZ = int.Parse(linea.Substring(2));
                }
                else if(linea.IndexOf("#DEF") == 0)
                {
                    definiciones.Add(linea);
                }
                else                
                {
                    // Row lines have the form "piso,...=cells": the floor comes before the first
                    // comma and the cells after the first '='.
                    string strPiso = linea.Substring(0, linea.IndexOf(','));
                    piso = int.Parse(strPiso);
                    linea = linea.Substring(linea.IndexOf('=') + 1);

                    // Only one floor list is added per line, so rows must list floors in ascending
                    // order without gaps.
                    if (mapa.Count < piso + 1)
                    {
                        mapa.Add(new List<string>());
                    }
                    mapa[piso].Add(linea);
                }
            }
        }
        foreach(List<string> capa in mapa)
        { 
            // Reversing makes the file's last row fila 0, the lowest Z.
            capa.Reverse();
        }

        ConfigurarDimensiones();
    }

    /// <summary>
    /// Computes ancho as the widest row, where the count of '|' plus 1 makes ".|S|." 3 cells. It
    /// computes largo as the floor with the most rows.
    /// </summary>
    private static void ConfigurarDimensiones()
    {
        alto = mapa.Count;
        ancho = 0;

        for (int piso = 0; piso < mapa.Count; piso++)
        {
            List<string> filas = mapa[piso];
            for (int fila = 0; fila < filas.Count; fila++)
            {
                int columnas = 1;
                for (int columna = 0; columna < filas[fila].Length; columna++)
                {
                    if (filas[fila][columna] == '|')
                    {
                        columnas++;
                    }
                }
                if (ancho < columnas)
                {
                    ancho = columnas;
                }
            }
        }
        
        largo = 0;
        for (int piso = 0; piso < mapa.Count; piso++)
        {
            if (mapa[piso].Count > largo)
            {
                largo = mapa[piso].Count;
            }
        }
    }

    private static string RamaNivelToString(int aRama, int aNivel)
    {
        string strNivel = aNivel.ToString();
        if (strNivel.Length == 1)
        {
            strNivel = "0" + strNivel;
        }
        return  aRama.ToString() + strNivel;
    }

    public static int getAlto()
    {
        return alto;
    }

    public static int getAncho()
    {
        return ancho;
    }

    public static int getLargo()
    {
        return largo;
    }

    /// <summary>
    /// Out-of-range indexes return a single empty code; otherwise the trimmed cell is split on ':',
    /// so " L:V " gives ["L","V"].
    /// </summary>
    public static  string[] getTileDef(int aPiso, int aX, int aZ)
    {
        string[] tile = new string[1];
        tile[0]= string.Empty ;
        if (aPiso < 0 || aPiso >= mapa.Count)
        {
            return tile;
        }

        var filasPiso = mapa[aPiso];
        if (aZ < 0 || aZ >= filasPiso.Count)
        {
            return tile;
        }
        string linea = filasPiso[aZ];

        char[] tokenTile = new char[] { '|' };
        char[] tokenDef = new char[] { ':' };
        string[] columnas = linea.Split(tokenTile, System.StringSplitOptions.None);
        if(aX < 0 || aX >= columnas.Length)
        {
            return tile;
        }

        return columnas[aX].Trim().Split(tokenDef);

    }

    public static string NormalizaLinea(string LineaANormalizar)
    {
        string lineaNormalizada = string.Empty;
        return lineaNormalizada;
    }

    public static int getPosicionX() { return posicionX; }
    public static int getPosicionZ() { return posicionZ; }

    /// <summary>
    /// Checks that the resource exists without touching the loaded state.
    /// </summary>
    public static bool ExisteNivel(int aRama, int aNivel)
    {
        return (Resources.Load("Niveles/Nivel" + RamaNivelToString(aRama, aNivel)) as TextAsset)!= null;
    }

    /// <summary>
    /// Matches "#CODE:" lines from index 1 and returns the text after them; it logs an error and
    /// returns empty when none match.
    /// </summary>
    public static string getDefinicion(string aCodigoDefinicion)
    {
        string strBuscado = aCodigoDefinicion + ":";
        string cod = string.Empty;
        for (int i=0; i < definiciones.Count; i++)
        {
            string definicion = definiciones[i];
            cod = definicion.Substring(1,strBuscado.Length);
            if (cod.Equals(strBuscado))
            {
                return definicion.Substring(strBuscado.Length+1);    
            }
        }

        Debug.LogError("DEF NO ENCONTRADA \"" + aCodigoDefinicion +"\" O MAL DEFINIDA. Formato #DEF:");
        return string.Empty;
    }
}
