/*
 * Reads and rewrites named values in text files in the game's data folder, where each name is on
 * one line and its value on the next. Reads scan the name lines and return the line after the
 * first match. Writes only replace a value whose name already exists, then rewrite the whole file.
 */
using UnityEngine;
using System.IO;

/**
 * 
 * 
 * 
 * ****************************** 
 * 					Asset
 * 
 * 				File  <>  Cysanex Asset 
 * 							Files 	<>		*.txt
 * 
 * ***************************** 
 * 
 * 
 * 
 * */

public class TextFileManager : JalratraSinglatonTemplate<TextFileManager> {

	string GetFilePath(string fileName){
		return Application.dataPath + "/Cysanex Asset/Files/" + fileName;
	}

	public string ReadStringDataFromFile(string fileName, string variableName){
		string filePath = GetFilePath (fileName);
		Debug.Log (filePath);
		if(!File.Exists(filePath)){
			Debug.LogError("file not exist");
			return null;
		}
		
		string[] lines = File.ReadAllLines(filePath);
		
		// Stepping by two over the name lines and stopping before the last line ignores a trailing
		// name that has no value line.
		for(int i= 0; i<lines.Length - 1; i+=2){
			if(lines[i] == variableName){
				return lines[i+1];
			}
		}
		
		return null;
	}

	public float ReadFloatDataFromFile(string fileName, string variableName){
		string returnString = ReadStringDataFromFile (fileName, variableName);
		// A missing file or name gives 0, and a value that is not a number makes float.Parse
		// throw.
		return returnString ==  null ? 0 : float.Parse(returnString);
	}

	public bool WriteDataToFile(string fileName, string variableName, string textToSave){

		string filePath = GetFilePath (fileName);

		if(!File.Exists(filePath)){
			return false;
		}
		
		
		string[] lines = File.ReadAllLines(filePath);
		
		bool isValueExist = false;
		
		for(int i= 0; i<lines.Length - 1; i+=2){
			if(lines[i] == variableName){
				lines[i+1] = textToSave;
				isValueExist = true;
				
				break;
			}
		}

		// An unknown name is not appended, so the file is left unchanged.
		if(!isValueExist){
			return false;
		}

		string stringToWrite = string.Empty;
		
		for(int i=0; i<lines.Length; i++){
			// Lines are joined with "\n" and the file gets no trailing newline.
			stringToWrite = stringToWrite + lines[i] + (i < lines.Length - 1 ? "\n" : string.Empty);
		}
		
		StreamWriter sw = new StreamWriter(filePath);
		sw.Write(stringToWrite);
		sw.Close();

		return true;
	}

	public bool WriteDataToFile(string fileName, string variableName, float valueToSave){
		// Two decimals are kept, so 3.14159 is stored as 3.14.
		return WriteDataToFile(fileName, variableName, valueToSave.ToString("0.00"));
	}
}
