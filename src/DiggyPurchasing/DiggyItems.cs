/*
 * Describes store rewards as a small class hierarchy that XmlSerializer can read, with the server
 * response carrying a special-offer bundle. Each reward subclass returns its own class from Type
 * and applies its effect in Purchased(). Counted rewards add their count to a game-wide total,
 * bundles pass the call on to every contained item, and pet rewards mark pets as owned. ShopItem
 * pairs a shop identifier with one reward and grants it through Purchase().
 */
using System;
using UnityEngine;
using System.Xml.Serialization;
using DiggyPurchasing;

namespace DiggyPurchasing
{
	#region Server Exchange
	/// <summary>
	/// Read from a Response root element; specialOffer is a Bundle, so its Items can hold any
	/// reward type listed on Purchasable.
	/// </summary>
	[XmlRoot("Response")]
	public class ServerResponseV1
	{
		public Bundle specialOffer;
		public string iTunesID;
	}
	#endregion

	#region Purchases implementation

	#region Abstracts
	/// <summary>
	/// The XmlInclude list lets the serializer read and write these subclasses wherever a
	/// Purchasable is declared, such as Bundle.Items.
	/// </summary>
	[XmlInclude(typeof(UnlimitedEnergy))]
	[XmlInclude(typeof(GoldBars))]
	[XmlInclude(typeof(Bundle))]
	[XmlInclude(typeof(Hints))]
	[XmlInclude(typeof (TimeStop))]
	public abstract class Purchasable
	{
		public abstract Type Type { get; }
		/// <summary>
		/// Bundle and ShopItem.Purchase reach a reward only through this method.
		/// </summary>
		public abstract void Purchased();
	}
	#endregion

	#region Bundle
	/// <summary>
	/// The parameterless constructor exists for XmlSerializer, which then fills Items.
	/// </summary>
	[XmlRoot("Bundle")]
	public class Bundle : Purchasable
	{
		/// <summary>
		/// Set by the params constructor, or by the Items setter during deserialization; it stays
		/// null after the parameterless constructor until Items is set.
		/// </summary>
		private Purchasable[] _items;

		public Bundle(params Purchasable[] items)
		{
			_items = items;
		}

		public Bundle() { }

		public override Type Type
		{
			get { return typeof(Bundle); }
		}

		public Purchasable[] Items
		{
			get { return _items; }
			set { _items = value; }
		}

		/// <summary>
		/// Grants nested rewards in array order, recursing into nested bundles; Bundle(new
		/// GoldBars(5), new Bundle(new Hints(2))) adds 5 gold bars, then 2 hints.
		/// </summary>
		public override void Purchased()
		{
			foreach(Purchasable item in _items)
			{
				item.Purchased();
			}
		}
	}

	#endregion

	#region GoldBars

	public class GoldBars : Purchasable, Countable
	{
		private int _howMany;

		public GoldBars(int howMany)
		{
			_howMany = howMany;
		}

		public GoldBars()
		{
			_howMany = 0;
		}

		public override Type Type
		{
			get { return typeof(GoldBars); }
		}

		public int Count
		{
			get { return _howMany; }
			set { _howMany = value; }
		}

		/// <summary>
		/// The gold is always added, and then only the first UI manager found is notified, checked
		/// in the order map, mansion, general UI; if none exists, no event fires.
		/// </summary>
		public override void Purchased()
		{
			// global:: is required because this class has the same name as the game-wide GoldBars
			// counter; Hints and TimeStop below use it for the same reason.
			global::GoldBars.Current += _howMany;

			if(MapUIManager.Instance != null)
			{
				MapUIManager.Instance.GoldBarsPurchased.Invoke();
			}
			else if(MansionUIManager.Instance != null)
			{
				MansionUIManager.Instance.GoldBarsPurchased.Invoke();
			}
			else if(UIManager.Instance != null)
			{
				UIManager.Instance.GoldBarsPurchased.Invoke();
			}
		}
	}

	#endregion

	#region Hints

	public class Hints : Purchasable, Countable
	{
		private int _howMany;

		public Hints(int howMany)
		{
			_howMany = howMany;
		}

		public Hints()
		{
			_howMany = 0;
		}

		public override Type Type
		{
			get { return typeof (Hints); }
		}

		public int Count
		{
			get { return _howMany; }
			set { _howMany = value; }
		}

		public override void Purchased()
		{
			global::Hints.Current += _howMany;
		}
	}

	#endregion

	#region TimeStop

	public class TimeStop : Purchasable, Countable
	{
		private int _howMany;

		public TimeStop(int howMany)
		{
			_howMany = howMany;
		}

		public TimeStop()
		{
			_howMany = 0;
		}

		public override Type Type
		{
			get { return typeof (TimeStop); }
		}

		public int Count
		{
			get { return _howMany; }
			set { _howMany = value; }
		}

		public override void Purchased()
		{
			global::TimeStop.Current += _howMany;
		}
	}

	#endregion

	#region UnlimitedEnergy

	[XmlRoot("UnlimitedEnergy")]
	public class UnlimitedEnergy : Purchasable
	{
		public UnlimitedEnergy()
		{
		}

		public override Type Type
		{
			get { return typeof(UnlimitedEnergy); }
		}

		public override void Purchased()
		{
			Energy.StartUnlimitedEnergyFromNow(0);
		}
	}

	#endregion

	#region ShopItem

	/// <summary>
	/// Binds a store product identifier to the reward it grants; both are set once at construction
	/// and are read-only after that.
	/// </summary>
	public class ShopItem
	{
		private string _id;
		private Purchasable _item;

		public ShopItem(string shopID, Purchasable item)
		{
			_id = shopID;
			_item = item;
		}

		public string ShopID
		{
			get { return _id; }
		}

		public Purchasable Item
		{
			get { return _item; }
		}

		public void Purchase()
		{
			_item.Purchased();
		}
	}

	#endregion

	#region Pet

	public class Pet : Purchasable
	{
		/// <summary>
		/// Unlike the other rewards, Pet can only be built with a pet type.
		/// </summary>
		public Pet(PetType type)
		{
			PetType = type;
		}

		public PetType PetType { get; set; }

		public override Type Type
		{
			get { return typeof (Pet); }
		}

		public override void Purchased()
		{
			CognitoWrapper.SetPetOwned(PetType);
		}
	}

	public class PetBundle : Purchasable
	{
		public PetBundle()
		{
			
		}

		public PetType PetType { get; set; }
		public override Type Type
		{
			get { return typeof(PetBundle); }
		}

		public override void Purchased()
		{
			// Grants every pet type except None and the Bundle entry itself.
			foreach(PetType petType in Enum.GetValues(typeof(PetType)))
			{
				if(petType != global::PetType.None && petType != global::PetType.Bundle)
				{
					CognitoWrapper.SetPetOwned(petType);
				}
			}

			// The bundle event fires once after all pets are set, not once per pet.
			Purchaser.Instance.PetBundlePurchased.Invoke();
		}
	}

	#endregion

	#endregion
}
