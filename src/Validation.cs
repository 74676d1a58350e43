/*
 * When the attached UIInput changes, keeps only ASCII letters, digits and '|' in its value, writes
 * the result back and logs it.
 */
using UnityEngine;
using System.Collections.Generic;


public class Validation :  MonoBehaviour {
	public Validation () {
	
	}
	
	public void OnChange ()
	{
		string value = gameObject.GetComponent<UIInput>().value;

		char[] chars = value.ToCharArray();
		List<char> value2=new List<char>();
		// For example, "ab c!9" becomes "abc9".
		for (int i=0; i<chars.Length;i++){
			if((chars[i]>='A')&&(chars[i]<='Z')){
				value2.Add(chars[i]); 
			}else if((chars[i]>='a')&&(chars[i]<='z')){
				value2.Add(chars[i]);
			}else if((chars[i]>='0')&&(chars[i]<='9')){
				value2.Add(chars[i]); 
			}else if((chars[i]=='|')){
				value2.Add(chars[i]); 
			}
		}
		string strVal2 = new string(value2.ToArray());

				gameObject.GetComponent<UIInput>()	.value = strVal2;
		Debug.Log (strVal2);
	}


}
