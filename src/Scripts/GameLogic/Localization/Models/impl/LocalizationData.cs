/*
 * Loads localization as one step of game balance loading. It asks the server for every language's
 * current version and compares each with the locally stored version. It then downloads data only
 * for languages that are newer on the server. Downloaded data is written to the language files,
 * and the local localization is re-initialized before the callback runs. When nothing is newer,
 * the callback runs at once.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

using Assets.LanraRa.Utilities.DataManager.Models.api;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;

using AllaVex.GameLogic.Localization.Models.api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Models.api;

namespace AllaVex.GameLogic.Localization.Models.impl
{
	internal class LocalizationData : ILocalizationData, IGameBalanceData
	{
		[Inject]
		public IDebug jDebug { get; set; }

		[JsonProperty("Languages")]
		public List<LanguageData> LanguageDatas { get; set; }

		public string DataHash { get; set; }

		public void LoadData(IServerCommunicator serverCommunicator,
			ILocalDataManager localDataManager, Action<IGameBalanceData> callback)
		{
			//Get All Languages
			serverCommunicator.LoadLanguages(list =>
			{
				jDebug.LogSuccessServerCommunicatorRequest("languages");

				//Check Languages which need update
				List<string> updateLanguagesList = new List<string>();

				foreach (var languages in list)
				{
					var localLanguageVersion = LocalizationMLS.Instance.GetVersion(languages.Language);
					// A language is only fetched when strictly newer. For example, local 3 with
					// server 4 updates, while equal versions are skipped.
					if (localLanguageVersion < languages.Version)
					{
						updateLanguagesList.Add(languages.Language);
						jDebug.Log(String.Format("\"{0}\" language has been updated from version {1} to {2}!",
							languages.Language, localLanguageVersion, languages.Version));
					}
				}

				if (updateLanguagesList.Count == 0)
				{
					jDebug.Log("All languages are up to date!");
					callback(this);
					return;
				}

				serverCommunicator.LoadLocalizationData(this, updateLanguagesList, data =>
				{
					jDebug.LogSuccessServerCommunicatorRequest("localization data");

					// The files must be written before Init so that the re-initialization reads
					// the new data.
					MLSUtility.UpdateLanguageFiles(data);
					LocalizationMLS.Instance.Init();
					callback(this);
				});
			});

		}
	}
}
