using System;
using UnityEngine;
using UnityEngine.Purchasing;

//Sources : https://docs.unity3d.com/Manual/UnityIAP.html

public class Purchaser : MonoBehaviour, IStoreListener
{

	/// <summary>
	/// These ids are sent to the store as product ids, so each must match a product set up in the
	/// store. ProcessPurchase compares them with ordinal, case-sensitive equality.
	/// </summary>
	public static string magnet5 = "magnet5"; //Değiştirilmemeli! Mağnet 5 hakkı
	public static string shield5 = "shield5"; //Değiştirilmemeli! Kalkan 5 hakkı
	public static string explode5 = "explode5"; //Değiştirilmemeli! Bomba 5 hakkı
	public static string noads = "noads";       //Değiştirilmemeli! Reklamları kaldırma hakkı

	//Satın alma süreçlerini kontrol eder
	private static IStoreController m_StoreController;          // Bu sınıfta IAP uzantılarına ulaşır.
	/// <summary>
	/// Both fields are static, so they outlive this component and scene reloads. Start then skips
	/// initialization once it has succeeded.
	/// </summary>
	private static IExtensionProvider m_StoreExtensionProvider; // Platforma özel ödeme uzantılarında çalışır


	void Start()
	{
		// Bir kere başlatıyor ve aynı anda başlatma yapılmıyor sadece gercik yok!.
		if (m_StoreController == null)
		{
			InitializePurchasing();
		}
	}

	//Başlatıyor
	public void InitializePurchasing()
	{
		//Eğer zaten başlatıldıysa tekrar etmeye gerek yok.
		if (IsInitialized())
		{
			return;
		}

		// - Platform özel bilgiler için bir "ConfigurationBuilder" oluşturluyor.
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		// Ürünleri belirlediğimiz yerler - "Product Name" ve "Id"
		builder.AddProduct(magnet5, ProductType.Consumable);
		builder.AddProduct(shield5, ProductType.Consumable);
		builder.AddProduct(explode5, ProductType.Consumable);
		// noads is NonConsumable and the other three are Consumable, so only noads stays owned
		// after purchase.
		builder.AddProduct(noads, ProductType.NonConsumable);

		// Satın almaları bu şekilde başlatıyoruz.
		UnityPurchasing.Initialize(this, builder);
	}


	//Zaten satın alma ürünlerini kontrol edelim mi? Satın alma işlemleri başlatıldı yoksa başlatılmadı mı ?
	private bool IsInitialized()
	{
		// Hem s.c. satın alma ürünleri hemde m.s.e.p'i kontrol etsin. zaten ikisi ayrı ayrı çalışıyor ama sorun varsa bu tarzı bakmakta fayda var
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}


	/// <summary>
	/// Ids 0 to 3 map to magnet5, shield5, explode5 and noads. Any other id does nothing.
	/// </summary>
	public void Buy(int id)
	{
		//Id'lere göre istediğimiz ürüne ulaşıyoruz.
		if (id == 0)
			BuyProductID(magnet5);
		else if (id == 1)
			BuyProductID(shield5);
		else if (id == 2)
			BuyProductID(explode5);
		else if (id == 3)
			BuyProductID(noads);
	}

	private void BuyProductID(string productId)
	{
		// ProductId'lerine göre uygun satın alma ürünleri olmalı ! SATIN ALMA ÜRÜNLERİ !

		// Sıkıntı varmı ? Bilelim bunlar kısmı
		if (IsInitialized())
		{
			//Bu satın alma ürünü, verilen productId'ye göre seçilir
			Product product = m_StoreController.products.WithID(productId);

			// Satın alma ürünü gelirse mi ? Eğer null değilse ve ulaşılabiliyorsa mı ? Evet yaparsak ödeme işlemine başla
			if (product != null && product.availableToPurchase)
			{
				Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));

				//Satın alınılıyor
				m_StoreController.InitiatePurchase(product);


			}
			else
			{
				// Eğer  bir şekilde çalışmıyorsa kodlar burası bizim belirlediklerimiz
				Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
			}
		}
		else
		{
			//Eğer iap satın alma onaylanmamışsa bu mesajı alırız.
			Debug.Log("BuyProductID FAIL. Not initialized.");
		}
	}

	//Satın alma sistemi başarıyla başlatıldı, kontrolcüleri saklıyoruz.
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		Debug.Log("OnInitialized: PASS");
		// IsInitialized turns true only after this callback has set both fields. Until then, every
		// Buy call only logs a failure.
		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;
	}

	//Satın alma sistemi başlatılamadı.
	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}

	//Ödeme işlemlerimizin tamamı bu aşağıdaki kodlarla seçilen sözleşme dosyaları altında çalıştırılıyor.

	//Ürünleri satın aldık bundan dolayı PlayerPrefs sistemini aktif ediyoruz.
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{

		if (string.Equals(args.purchasedProduct.definition.id, magnet5, StringComparison.Ordinal))
		{
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id)); // Satın alma başarılı '{X}'
			// Each consumable pack adds 5 to the count stored under its PlayerPrefs key. For
			// example, a stored 3 becomes 8. Save runs right away so the reward is written to
			// disk.
			PlayerPrefs.SetInt("magnet", PlayerPrefs.GetInt("magnet") + 5);
			PlayerPrefs.Save();
		}
		//Ürünleri satın aldık bundan dolayı PlayerPrefs sistemini aktif ediyoruz.
		else if (string.Equals(args.purchasedProduct.definition.id, shield5, StringComparison.Ordinal))
		{
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id)); // Satın alma başarılı '{X}'
			PlayerPrefs.SetInt("shield", PlayerPrefs.GetInt("shield") + 5);
			PlayerPrefs.Save();
		}
		//Ürünleri satın aldık bundan dolayı PlayerPrefs sistemini aktif ediyoruz.
		else if (string.Equals(args.purchasedProduct.definition.id, explode5, StringComparison.Ordinal))
		{
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id)); // Satın alma başarılı '{X}'
			PlayerPrefs.SetInt("explode", PlayerPrefs.GetInt("explode") + 5);
			PlayerPrefs.Save();
		}
		else if (string.Equals(args.purchasedProduct.definition.id, noads, StringComparison.Ordinal))
		{
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id)); // Satın alma başarılı '{X}'
			// Nonzero means ads are off. SpaceshipMain loads ads only while "noads" is 0, which is
			// also the value when the key was never set.
			PlayerPrefs.SetInt("noads", 1); //0 değilde 1 olmasının tek mantığı ilk oyuna girişlerde noads kontrolü varsa verme mantığı var o yüzden
			PlayerPrefs.Save();
			// Needs a Menu component on the main camera of the scene where the purchase completes.
			Camera.main.GetComponent<Menu>().ClearAds();
		}
		else 
		{
			//Diğer tüm durumlarda başarısız displaylerse yada var olmayan bir productId varsa belli edelim badoş gitmesin.
			Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id)); // Satın alma başarısız veya desteklenmeyen ürün '{X}'
		}

		// Complete tells Unity IAP the purchase is finished, so the store does not deliver it
		// again. The reward must already be saved before this return.
		return PurchaseProcessingResult.Complete;

	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		// Logs the store-specific id, which can differ from definition.id.
		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason)); //Satın alma işlemi başarısız : '{X}'
	}

}
