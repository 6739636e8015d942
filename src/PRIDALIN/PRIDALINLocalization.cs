/*
 * Translates a TextMesh's authored text through PRIDALINLocalizationController on enable and again
 * on every language change, and can optionally wrap it to a world-space width. A leading tag pair
 * is kept, and only the text between the tags is translated.
 */
using UnityEngine;

namespace PRIDALIN{
	[RequireComponent(typeof(TextMesh))]
	public class PRIDALINLocalization : MonoBehaviour {
		
		[HideInInspector]
		private TextMesh 	txtMesh;
		[HideInInspector]
		private string 		defaultValue = string.Empty;
		
		public bool doArrangeTextByCanvasLength;
		public float TextMaxLength = 3;
		
		private void OnEnable(){
			if(txtMesh == null){
				txtMesh 		= GetComponent<TextMesh>();
				// The authored text is captured only once, so each retranslation starts from it
				// and not from an earlier translated result.
				defaultValue 	= txtMesh.text;
			}
			LanguageChangedSingle();
			PRIDALINLocalizationController.Instance.languageChanged += LanguageChangedSingle;
		}
		
		private void OnDisable(){
			// Unsubscribing here keeps a disabled object from being rewritten by language changes.
			PRIDALINLocalizationController.Instance.languageChanged -= LanguageChangedSingle; 
		}

		void SetTextOfLocalLanguange(){
			string pre_text=string.Empty;
			string post_text=string.Empty;
			
			string processingText = defaultValue;
			string originalText  = defaultValue;
			
			// For "<b>Play</b>", pre_text becomes "<b>", processingText becomes "Play" and
			// post_text becomes "</b>".
			if(!string.IsNullOrEmpty(originalText) && originalText[0] == '<' && originalText.Contains("</")){//for specially formatted texts
				int i=0;
				do{
					pre_text+=originalText[i];
					i++;
				}while(originalText[i]!= '>');
				pre_text+=">";
				i++;
				
				processingText = string.Empty;
				while(originalText[i]!='<'){
					processingText+=originalText[i];
					i++;
				}
				
				while(i<originalText.Length){
					post_text+=originalText[i];
					i++;
				}
			}
			txtMesh.text = pre_text + PRIDALINLocalizationController.Instance.TranslateIfAvailable(processingText) + post_text;
			
			if(doArrangeTextByCanvasLength){
				SetText();
			}
		}
		
		public void SetText(){
			TextMesh T = txtMesh;
		    string s=T.text.ToString();
		    string[] words=s.Split(' ');
		    string newString=string.Empty;
		    for(int i=0;i < words.Length;i++){
		        string word=words[i].Trim();
				if(i==0){
					newString = words[0];
					s=newString;
					T.text=s;
				}if(i>0){
					newString = newString + " " + word;
					s=newString;	
					T.text=s;
				}
				float textWidth=T.GetComponent<Renderer>().bounds.size.x; 
				
		    // Width comes from the renderer bounds in world units. On overflow the newest word
		    // moves to a new line, and the space before it stays in front of the break.
		    if(textWidth > TextMaxLength){
		        newString=newString.Substring(0, newString.Length - word.Length);
		        newString = newString + "\n" + word;
				s=newString;	
					T.text=s;
		      }
		    }
		}
		
		// Use this for initialization
		void Start () {
			
		}
		
		void LanguageChangedSingle(){
			SetTextOfLocalLanguange();
		}
	}
}
