// Stand-in for Unity's Android bridge (AndroidJavaObject/AndroidJavaClass) and the device behind it: language,
// locale and country from settings, a device id made once and kept, the app's package info, the store (prices for
// the asked SKUs; every purchase answered unpaid on a later frame unless a test switches it), and the browser,
// share and intent calls, which are recorded.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		internal string m_Class;

		/// <summary>
		/// The arguments are ignored and no Java object is created here, while Unity's constructor
		/// creates an instance of the named Java class through JNI.
		/// </summary>
		public AndroidJavaObject(string className, params object[] args) { m_Class = className; }

		public void Call(string methodName, params object[] args) { AndroidDevice.Call(m_Class, methodName, args); }
		public T Call<T>(string methodName, params object[] args) { return (T)AndroidDevice.Call(m_Class, methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { return (T)AndroidDevice.Call(m_Class, methodName, args); }
		public T Get<T>(string fieldName) { return (T)AndroidDevice.Call(m_Class, fieldName, null); }
		public T GetStatic<T>(string fieldName) { return (T)AndroidDevice.Call(m_Class, fieldName, null); }
		/// <summary>
		/// Dispose does nothing here, while Unity's releases the JNI reference that the object
		/// holds.
		/// </summary>
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public static class AndroidDevice
	{
		public const string PackageName = "com.example.bounceballking1";
		static readonly string[] s_PriceTiers = { "$0.99", "$1.99", "$4.99", "$9.99", "$19.99", "$49.99" };

		// only a test's own call may make the store answer paid
		public static bool StoreAnswersPaid;

		static AndroidJavaObject Obj(string kind) { return new AndroidJavaObject(kind); }

		internal static object Call(string kind, string method, object[] args)
		{
			string arg = args != null && args.Length > 0 ? Convert.ToString(args[0]) : null;
			switch (kind + "." + method)
			{
				case "com.unity3d.player.UnityPlayer.currentActivity": return Obj("activity");
				case "activity.getLanguage": return Engine.Setting("GAME_LANGUAGE", "en");
				case "activity.getLocale": return Engine.Setting("GAME_LOCALE", "US");
				case "activity.getDeviceUuid": return DeviceId();
				case "activity.getApplicationContext": return Obj("context");
				case "context.getPackageManager": return Obj("packageManager");
				case "context.getPackageName": return PackageName;
				case "packageManager.GET_ACTIVITIES": return 1;
				case "packageManager.getPackageInfo": return Obj("packageInfo");
				case "packageInfo.versionCode": return 1;
				case "packageManager.getLaunchIntentForPackage": return IsInstalled(arg) ? Obj("intent") : null;
				case "activity.getSystemService": return arg == "phone" ? Obj("telephony") : null;
				case "telephony.getNetworkCountryIso": return Engine.Setting("GAME_COUNTRY", "us");
				case "java.util.Locale.getDefault": return Obj("locale");
				case "locale.toString": return Engine.Setting("GAME_LANGUAGE", "en") + "_" + Engine.Setting("GAME_LOCALE", "US");
				case "activity.hasIntentForPackage": return IsInstalled(arg) ? "true" : "false";
				case "activity.startIntentForPackage": Engine.Record("intent", arg); return null;
				case "activity.startBrowser": Engine.Record("url", arg); return null;
				case "activity.showShareVia": Engine.Record("share", arg); return null;
				case "activity.purchaseItemInfo": AnswerPrices(arg); return null;
				case "activity.purchaseItem": AnswerPurchase(arg); return null;
			}
			// An unknown class and method only record an error here and give null, unlike Unity,
			// which throws an AndroidJavaException when the Java method is not found.
			Engine.Error("android: no " + kind + "." + method);
			return null;
		}

		static string DeviceId()
		{
			string file = Path.Combine(Engine.DataFolder, "device_id");
			if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString().ToUpper());
			return File.ReadAllText(file).Trim();
		}

		static bool IsInstalled(string package)
		{
			return Engine.Setting("GAME_INSTALLED", "").Split(',').Contains(package);
		}

		// the store's price of a SKU: the tier its trailing number names
		static string Price(string sku)
		{
			int i = sku.Length - 1;
			while (i >= 0 && char.IsDigit(sku[i])) i--;
			int tier;
			return int.TryParse(sku.Substring(i + 1), out tier) && tier < s_PriceTiers.Length ? s_PriceTiers[tier] : "Error";
		}

		static void AnswerPrices(string skuList)
		{
			string[] skus = JsonSerializer.Deserialize<string[]>(skuList);
			string prices = JsonSerializer.Serialize(skus.Select(Price).ToArray());
			Engine.Record("store", "prices " + prices);
			Engine.NextFrame(() => UnitySendMessage("MgrNative", "OnPurchaseItemInfo", prices));
		}

		static void AnswerPurchase(string sku)
		{
			bool paid = StoreAnswersPaid;
			Engine.Record("store", "purchase " + sku + (paid ? ": paid" : ": unpaid"));
			if (paid) Engine.NextFrame(() => UnitySendMessage("MgrNative", "OnItemPurchaseComplete", sku));
			else Engine.NextFrame(() => UnitySendMessage("MgrNative", "OnItemPurchaseError", sku + ": payment not made"));
		}

		static void UnitySendMessage(string objectName, string method, string value)
		{
			GameObject go = Engine.AllObjects(false).FirstOrDefault(g => g.name == objectName);
			if (go != null) go.SendMessage(method, value);
		}
	}
}
