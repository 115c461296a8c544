using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class DownloadManager : MonoBehaviour
{
		//	static dictionary and queues
		private static Dictionary<string, CSDownloadItem> itemsToDownload = new Dictionary<string, CSDownloadItem> ();
		private static List<string> priorityQueue = new List<string> ();
		private static List<string> secondaryQueue = new List<string> ();

		//	state vars
		bool isDownloading;

		//	add an item to the list of in-queue downloads
		public static CSDownloadItem AddToQueue (string url, string disc, bool isPriority)
		{
				CSDownloadItem newItem = null;
				if (itemsToDownload.TryGetValue (url, out newItem)) {
						if (isPriority && ! priorityQueue.Contains (url)) {		//	move item to priority
								priorityQueue.Add (url);
								secondaryQueue.Remove (url);
						}
				} else {
						newItem = new CSDownloadItem (url, disc);
						itemsToDownload.Add (url, newItem);
						if (isPriority) {
								priorityQueue.Add (url);
						} else {
								secondaryQueue.Add (url);
						}
				}
				return newItem;
		}

		void Update ()
		{
				if (isDownloading) {
						return;
				}
				if (itemsToDownload.Count > 0) {
						StartCoroutine (DownloadQueue ());
				}
		}


		//	download the contents of the download queue
		private IEnumerator DownloadQueue ()
		{
				isDownloading = true;
				CSDownloadItem currentDownload = GetNextItem ();
				if (currentDownload == null) {
						yield break;
				}	
				bool currentDownloadIsPriority = ItemIsPriority (currentDownload);
				RemoveItemFromQueue (currentDownload);
				StartCoroutine (currentDownload.DoDownload ());
				while (currentDownload != null) {
						if (! currentDownloadIsPriority && priorityQueue.Count > 0) {			//	switch to the priority download
								currentDownload = GetNextItem ();
								currentDownloadIsPriority = true;
								RemoveItemFromQueue (currentDownload);
								StartCoroutine (currentDownload.DoDownload ());
						}
						if (currentDownload.isFinished) {
								currentDownload = GetNextItem ();
								if (currentDownload == null)
										break;
								currentDownloadIsPriority = ItemIsPriority (currentDownload);
								RemoveItemFromQueue (currentDownload);
								StartCoroutine (currentDownload.DoDownload ());
						}
						yield return null;
				}
				isDownloading = false;
		}

		//	get the next item in the priority queue, then secondary
		private CSDownloadItem GetNextItem ()
		{
				if (priorityQueue.Count > 0) {
						return itemsToDownload [priorityQueue [0]];
				}
				if (secondaryQueue.Count > 0) {
						return itemsToDownload [secondaryQueue [0]];
				}
				return null;
		}

		//	check if this item is in the priority queue or not
		private bool ItemIsPriority (CSDownloadItem item)
		{
				if (priorityQueue.Contains (item.url)) {
						return true;
				}
				return false;
		}

		//	remove the specified item from the queue
		private void RemoveItemFromQueue (CSDownloadItem item)
		{
				priorityQueue.Remove (item.url);
				secondaryQueue.Remove (item.url);
				itemsToDownload.Remove (item.url);
		}
}
