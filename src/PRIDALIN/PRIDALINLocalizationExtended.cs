/*
 * String extensions that translate through PRIDALINLocalizationController and wrap text to a
 * character budget.
 */
using System;
using UnityEngine;

namespace PRIDALIN{
	public static class PRIDALINLocalizationExtended{
		public static string TranslateIfAvailable(this string data){
			return PRIDALINLocalizationController.Instance.TranslateIfAvailable(data);
		}
		
		//using string extension method
		public static string ArrangeByMaxWidth(this string source, float maxWidth){
			string[] words = source.Trim().Split(' ');
			string stringOutput = string.Empty;
			
			int currLength=0;
			
			for(int i=0; i<words.Length;){
				// Spaces are not counted. For "ab cd ef" with width 4, "ab cd" uses 4, so the
				// output is "ab cd\nef".
				if(currLength + words[i].Length <= maxWidth){
					if(currLength==0){
						stringOutput+=words[i];
					}else{
						stringOutput += " " + words[i];
					}
					currLength+=words[i].Length;
					i++;
				}else{
					if(currLength==0){
						// A single word longer than the width stops the wrapping, and only the
						// lines built so far are returned.
						Debug.LogError("Text contains words longer("+words[i].Length+") than the size ("+maxWidth+") specified. The word : "+words[i]);
						break;
					}else{
						currLength = 0;
						stringOutput += "\n";
					}
				}
			}
			
			return stringOutput;
		}
	}
}
