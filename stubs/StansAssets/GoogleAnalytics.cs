// Stand-in for Stan's Assets' Google Analytics client (SA.Analytics.Google). Not the real library and
// nothing is sent: each hit is logged and kept in a list.
using System.Collections.Generic;
using UnityEngine;

namespace SA.Analytics.Google
{
	public static class GA_Manager
	{
		private static readonly Client client = new Client();

		public static Client Client
		{
			get { return client; }
		}
	}

	public class Client
	{
		private readonly List<(string category, string action, string label, int value)> sentEventHits = new List<(string, string, string, int)>();

		/// <summary>
		/// Every event hit sent so far, oldest first.
		/// </summary>
		public IReadOnlyList<(string category, string action, string label, int value)> SentEventHits
		{
			get { return sentEventHits; }
		}

		public void SendEventHit(string category, string action, string label, int value)
		{
			sentEventHits.Add((category, action, label, value));
			Debug.Log("Analytics event: " + category + " / " + action + " / " + label + " / " + value);
		}
	}
}
