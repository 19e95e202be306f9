/*
 * Converts a string to and from a dot-separated list of integers prefixed by a version tag. Each
 * character code has the matching keyWord letter added, cycling through keyWord. Decrypt reads the
 * tag and subtracts the same letters in the same cycle. It returns the input unchanged when the
 * tag is unknown or any number fails to parse.
 */
using UnityEngine;

public class scEncriptar : MonoBehaviour
{
	private static string keyWord = "spirulina";
	
	private static string currentVersion = "v01";
	
	public static string Encrypt(string aData)
	{
		string result = currentVersion + ".";
		
		int index = 0;
		
		for (int i = 0; i < aData.Length; i++)
		{
			int caracter = aData[i];
			int keywordChar = keyWord[index];
			
			index++;
			if (index >= keyWord.Length)
				index = 0;
			
			// For example, 'a' (97) plus key letter 's' (115) is written as "212".
			int nuevoChar = caracter + keywordChar;
			
			result += nuevoChar;
			
			if (i < aData.Length - 1)
			{
				result += ".";
			}
		}
		
		return result;
	}
	
	public static string Decrypt(string aData)
	{
		string result = aData;
		
		string[] arrayData = aData.Split(new char[]{ '.' });
		string version = arrayData[0];
		
		int index = 0;
		string salida = string.Empty;
		
		try
		{
		switch (version)
		{
		case "v01":
			for (int i = 1; i < arrayData.Length; i++)
			{
				string data = arrayData[i];
				
				int caracterEncriptado = int.Parse(data);
				
				int keywordChar = keyWord[index];
				
				index++;
				if (index >= keyWord.Length)
					index = 0;
				
				int caracterHallado = caracterEncriptado - keywordChar;
				
				char caracterFinal = (char)caracterHallado;
				
				salida += caracterFinal;
			}
			result = salida;
			break;
		default:
			break;
		}
		}
		catch
		{
			result = aData;
		}
		
		return result;
	}
}
