using UnityEngine;
using UnityEngine.UI;

public class WhatLanguage : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Needs a Text component on this object, or GetComponent returns null and this throws.
        GetComponent<Text>().text = Application.systemLanguage.ToString();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
