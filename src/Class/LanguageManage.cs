/*
 * Picks the UI language from the current culture and moves the matching merged WPF resource
 * dictionary to the end of the application's merged dictionaries, where its keys take precedence;
 * GetDefines reads strings from that last dictionary.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Windows;

namespace QuadaVel.ProPlusUpdater.Class
{
	public class LanguageManage
	{
		public static string Culture
		{
			get
			{
				return LanguageManage.culture;
			}
		}

		/// <summary>
		/// Any culture name containing zh or cn, such as zh-tw, maps to zh-cn; everything else,
		/// including the empty invariant name, maps to en-us.
		/// </summary>
		public static void InitLanguage()
		{
			string lang = "en-us";
			try
			{
				lang = CultureInfo.CurrentUICulture.Name.ToLower();
				Trace.WriteLine(lang);
				if (string.IsNullOrEmpty(lang))
				{
					lang = "en-us";
				}
				if (lang.Contains("zh") || lang.Contains("cn"))
				{
					lang = "zh-cn";
				}
				else
				{
					lang = "en-us";
				}
			}
			catch (Exception)
			{
				lang = "en-us";
			}
			LanguageManage.culture = lang;
			LanguageManage.InitLanguage(LanguageManage.Culture);
		}

		public static void InitLanguage(string lang)
		{
			List<ResourceDictionary> mergedDictionaries = new List<ResourceDictionary>();
			foreach (ResourceDictionary item in Application.Current.Resources.MergedDictionaries)
			{
				mergedDictionaries.Add(item);
			}
			string requestedCulture = string.Format("/Resources/Languages/{0}.xaml", lang);
			ResourceDictionary resourceDictionary = mergedDictionaries.FirstOrDefault((ResourceDictionary d) => d.Source.OriginalString.Equals(requestedCulture));
			if (resourceDictionary == null)
			{
				requestedCulture = "Resources/Languages/en-us.xaml";
				resourceDictionary = mergedDictionaries.FirstOrDefault((ResourceDictionary d) => d.Source.OriginalString.Equals(requestedCulture));
			}
			if (resourceDictionary != null)
			{
				// Removing and re-adding moves the dictionary to the end so lookups find it first;
				// if neither requested nor fallback dictionary is merged, nothing changes.
				Application.Current.Resources.MergedDictionaries.Remove(resourceDictionary);
				Application.Current.Resources.MergedDictionaries.Add(resourceDictionary);
			}
		}

		public static string GetDefines(string str)
		{
			return Application.Current.Resources.MergedDictionaries.Last<ResourceDictionary>()[str].ToString();
		}

		private static string culture = "en-us";
	}
}
