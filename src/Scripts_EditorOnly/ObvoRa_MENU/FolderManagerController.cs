using UnityEngine;
using UnityEngine.Windows;
using PelteTo;

public class FolderManagerController : MonoBehaviour
{

    // This is awkward -- but I just want to set this so I can create an IT event 
    public static FolderManagerController  controller;
    
    void Awake()
    {
        controller = this;
    }

    // Use this for initialization
    void Start()
    {
        NotificationCenter.DefaultCenter().AddObserver(this, "MakeNewFolder");
        NotificationCenter.DefaultCenter().AddObserver(this, "MakeNewFolderAndFile");
    }

    void OnDestroy()
    {
        NotificationCenter.DefaultCenter().RemoveObserver(this, "MakeNewFolder");
        NotificationCenter.DefaultCenter().RemoveObserver(this, "MakeNewFolderAndFile");
    }
}
