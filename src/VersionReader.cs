/*
 * Reads public and internal version strings from the first line of a text file and caches them in
 * static fields. Each getter reloads the file only while its cached value is null or empty. If the
 * file is missing or empty, both values stay empty and every call tries again.
 */
using System;
using Object = UnityEngine.Object;
using UnityEngine;
using UnityEngine.UI;



public static class VersionReader{
	
	public static string VersionFile=".\\SMKVersion.txt";
	
	public static string publicversion = string.Empty;
	public static string internalversion = string.Empty;

	public static string GetPublicVersion() {
		if (string.IsNullOrEmpty(publicversion))
		{
			ReadLatestVersion();
		}
		return publicversion;
	}
	
	public static string GetInternalVersion() {
		if (string.IsNullOrEmpty(internalversion))
		{
			ReadLatestVersion();
		}
		return internalversion;
	}

	public static void ReadLatestVersion() {
		if (FileManager.existFile(VersionFile)) {
			string[] preloadingFile=FileManager.readFile(VersionFile);
			if(preloadingFile.Length>0){
				// Example: "2.1_345" gives public "2.1" and internal "345", and "1_2_3" gives "1"
				// and "2". A line with no underscore fills both with the whole text.
				string[] containedItem=preloadingFile[0].Split('_');
				if(containedItem.Length>1){ //Versión pública y versión interna
					publicversion = containedItem[0];
					internalversion = containedItem[1];
				}
				else{
					publicversion = containedItem[0];
					internalversion = containedItem[0];
				}
			}
		}
		
	}
	
	
}
