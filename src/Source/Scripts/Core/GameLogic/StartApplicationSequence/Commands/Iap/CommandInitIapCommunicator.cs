/*
 * Startup command that gives the IAP manager its init arguments. It builds a Hashtable holding the
 * Android public key from build settings and a fixed list of six product ids, passes it to
 * InitCommunicator, and then reports a preloader step.
 */
using System.Collections;
using System.Collections.Generic;
using AllaVex.GameLogic.Iap.api;
using AllaVex.GameLogic.Settings.BuildSettings.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using Prime31;
using strange.extensions.command.impl;
using UnityEngine;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;

public class CommandInitIapCommunicator : Command {
    [Inject]
    public IIapManager IapManager { get; set; }

    [Inject]
    public IBuildSettings Settings { get; set; }

    [Inject]
    public IDebug Debug { get; set; }

    [Inject]
    public StepPreloaderSignal jStepPreloaderSignal { get; set; }


    public override void Execute() {
        Debug.Log("!!!!! CommandInitIapCommunicator EXECUTE START", true);
        Hashtable hashTable = new Hashtable();
        List<string> productsId;

        // The product list is fixed here, so offering another product means adding its id to this
        // list.
        productsId = new List<string> {
            "com.allavexgames.mynanoworld.hard2",
            "com.allavexgames.mynanoworld.hard5",
            "com.allavexgames.mynanoworld.hard10",
            "com.allavexgames.mynanoworld.hard20",
            "com.allavexgames.mynanoworld.hard40",
            "com.allavexgames.mynanoworld.hard100"
        };

        // Hashtable lookups match on these exact key strings, so the reader must use the same
        // spelling.
        hashTable.Add("AndroidPublickKey", Settings.AndroidPublicKey);
        hashTable.Add("ProductsId", productsId);

        IapManager.InitCommunicator(hashTable);
        
        Debug.Log("!!!!! CommandInitIapCommunicator EXECUTE FINISH", true);
        // Dispatched after InitCommunicator returns; the preloader step does not wait on any
        // asynchronous setup the manager may start.
        jStepPreloaderSignal.Dispatch("On Init Iap plugins");
    }
}
