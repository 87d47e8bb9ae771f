using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pages are the direct children of PagesObject, in hierarchy order. page is 1-based, so Pages[page
/// - 1] is the visible page.
/// </summary>
public class MarketPanel : MonoBehaviour
{
    public GameObject btnNext;
    public GameObject btnPrev;
    //Page object
    public GameObject PagesObject;
    //pages
    List<GameObject> Pages;
    //current page
    int page = 1;

    private void Awake()
    {
        Pages = new List<GameObject>();
        //adds pages to list
        foreach (Transform item in PagesObject.transform)
        {
            Pages.Add(item.gameObject);
        }
         
    }

    /// <summary>
    /// Every time the panel is enabled it returns to the first page. This needs at least one child
    /// page, or Pages[0] throws.
    /// </summary>
    public void OnEnable()
    {
        //resets pages and activating first page
        page = 1;
        Reset();
        Pages[page - 1].SetActive(true);
        btnPrev.SetActive(false);
        btnNext.SetActive(true);

    }

    void Reset()
    {
        //deactivates every page
        foreach (GameObject obj in Pages)
        {
            obj.SetActive(false);
        }
    }

    //next button on click
    public void BtnNext()
    {
        Scripts.GetAudioManager().PlaySFX("ButtonClick");

        //if its the last page returns
        if (page == Pages.Count) return;
        // With 3 pages, stepping from 2 to 3 hides Next. Calls made on the last page return before
        // this point.
        page++;
        //if its the last page deactivating next button
        if (page == Pages.Count) btnNext.SetActive(false);
        Reset();
        //activating current page
        Pages[page - 1].SetActive(true);
        // After any forward step page is at least 2, so Prev is always valid here.
        btnPrev.SetActive(true);
    }

    //prev button on click
    public void BtnPrev()
    {
        Scripts.GetAudioManager().PlaySFX("ButtonClick");

        //if its the first page returns
        if (page == 1) return;
        page--;
        //if its the first page it deactivates prev button
        if (page == 1) btnPrev.SetActive(false);
        Reset();
        //activating current page
        Pages[page - 1].SetActive(true);
        btnNext.SetActive(true);
    }
}
