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
		// Keeps only ASCII letters, digits and '|'. For example, "Ab c!" becomes "Abc", because
		// spaces and other characters are dropped.
		for (int i=0; i<chars.Length;i++){
			if((chars[i]>=(int)'A')&&(chars[i]<=(int)'Z')){
				value2.Add(chars[i]); 
			}else if((chars[i]>=(int)'a')&&(chars[i]<=(int)'z')){
				value2.Add(chars[i]);
			}else if((chars[i]>=(int)'0')&&(chars[i]<=(int)'9')){
				value2.Add(chars[i]); 
			}else if((chars[i]==(int)'|')){
				value2.Add(chars[i]); 
			}
		}
		string strVal2 = new string(value2.ToArray());

				gameObject.GetComponent<UIInput>()	.value = strVal2;
		Debug.Log (strVal2);
	}


}
