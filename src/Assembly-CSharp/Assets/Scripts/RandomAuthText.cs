/*
 * Once StartLoggin is called, cycles a label through the configured texts every 3 seconds and
 * leaves the last one shown; an empty list changes nothing. Failed and Custom stop the cycle and
 * set a fixed text instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RandomAuthText : MonoBehaviour {

    [SerializeField]
    private string[] randomText;

    [SerializeField]
    private string faildText;

    [SerializeField]
    private Text uiText;

    public void StartLoggin()
    {
        StopAllCoroutines();
        StartCoroutine(SetLogginText());
    }

    public void Failed()
    {
        StopAllCoroutines();
        uiText.text = faildText;
    }

    public void Custom(string text)
    {
        StopAllCoroutines();
        uiText.text = text;
    }

    private IEnumerator SetLogginText()
    {
        int curIndex = 0;
        while(curIndex < randomText.Length)
        {
            uiText.text = randomText[curIndex];
            curIndex += 1;
            yield return new WaitForSeconds(3);
        }
    }



}
