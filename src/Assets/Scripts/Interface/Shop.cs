/*
 * Handles trading items between a shop's bag and the player's bag. Currency is stored as ordinary
 * items with Id "Gold" or "Gem" inside each bag. Initialize must run first: it binds the two bags
 * by ref to the shop's item list and the profile's item list and stores the ShopParams that later
 * calls read. SelectItem shows the price and calls Refresh, which turns the Buy and Sell buttons
 * on or off by checking the currency in the relevant bag. Buy and Sell move currency in both bags
 * and then move the selected item.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Data;
using Assets.Scripts.Common;
using Assets.Scripts.Behaviour;
using Assets.Scripts.Database;
using Assets.Scripts.Enums;

namespace Assets.Scripts.Interface
{
	public class Shop : ItemWorkspace
	{
		public Bag ShopBag;
		public Bag PlayerBag;
		public UILabel ShopName;
		public GameButton BuyButton;
		public GameButton SellButton;

		private ShopParams _shopParams;

		public void Initialize(ShopParams shopParams)
		{
			_shopParams = shopParams;
			// Both bags are bound by ref, so adding or removing items in a bag changes the shop's
			// or the profile's list itself.
			ShopBag.Initialize(ref shopParams.Items);
			PlayerBag.Initialize(ref Profile.Instance.Items);

			ClearSelection();
			ShopName.SetLocalizedText("%Shops.{0}%", shopParams.Id);
			ShopBag.Refresh();
			PlayerBag.Refresh();
			Dummy.Initialize();
		}

		public void SelectItem(MemoItem item)
		{
			SelectedItem = item;

			var itemParams = Items.Get(SelectedItem);

			bool shopItem = ShopBag.Items.Contains(SelectedItem);

			ItemName.SetText(itemParams.Name);
			// Gem prices apply only to items bought in a gem shop. Items the player sells are
			// always priced in gold, even in a gem shop.
			if (_shopParams.GemShop && shopItem)
			{
				ItemPrice.SetLocalizedText("{0} %GemPrice%", itemParams.GetAttribute(AttributeId.GemPrice));
				ItemPrice.color = Constants.Colors.Blue;
			}
			else
			{
				// Shop items show their full Price, while player items show half of it, which is
				// the amount Sell pays.
				ItemPrice.SetLocalizedText("{0} %GoldPrice%", shopItem ? itemParams.Price : itemParams.Price / 2);
				ItemPrice.color = Constants.Colors.Orange;
			}
			ItemParams.SetLocalizedText(itemParams.GetDescription());

			Refresh();
			RefreshDummy(item, itemParams);
		}

		public void Buy()
		{
			if (_shopParams.GemShop)
			{
				var gemPrice = Items.Get(SelectedItem.Id).GetAttribute(AttributeId.GemPrice);
				// The player's gems go down by the gem price and the shop's gems go up by the same
				// amount, so the total number of gems stays the same.
				AddMoney(PlayerBag, -gemPrice, "Gem");
				AddMoney(ShopBag, +gemPrice, "Gem");
				MoveItem(SelectedItem, ShopBag, PlayerBag);
			}
			else
			{
				var price = Items.Get(SelectedItem.Id).Price;
				AddMoney(PlayerBag, -price, "Gold");
				AddMoney(ShopBag, +price, "Gold");
				MoveItem(SelectedItem, ShopBag, PlayerBag);
			}
			SingleScript<AudioPlayer>.Instance.PlayEffect(SingleScript<AudioPlayer>.Instance.ShopActions);
		}

		public void Sell()
		{
			// The player receives half the listed price, matching what SelectItem showed and what
			// Refresh checks against the shop's gold.
			var price = Items.Get(SelectedItem.Id).Price / 2;
			AddMoney(PlayerBag, +price, "Gold");
			AddMoney(ShopBag, -price, "Gold");
			MoveItem(SelectedItem, PlayerBag, ShopBag);
			SingleScript<AudioPlayer>.Instance.PlayEffect(SingleScript<AudioPlayer>.Instance.ShopActions);
		}

		public override void Refresh()
		{
			if (SelectedItem == null)
				Selection.SetActive(false);
			else
			{
				bool shopItem = ShopBag.Items.Contains(SelectedItem);

				// Gold and items tagged Quest cannot be bought or sold, and their price label is
				// hidden.
				if (SelectedItem.Id == "Gold" || Items.Get(SelectedItem).Tags.Contains(ItemTag.Quest))
				{
					BuyButton.Enable(false);
					SellButton.Enable(false);
					ItemPrice.enabled = false;
				}
				else if (SelectedItem.Id == "Gem" && shopItem)
				{
					BuyButton.Enable(false);
					SellButton.Enable(false);
					ItemPrice.enabled = false;
				}
				else
				{
					if (shopItem)
					{
						// Buy is enabled only if the player holds at least the price. For example,
						// 40 gold against a Price of 50 keeps it disabled.
						if (_shopParams.GemShop)
							BuyButton.Enable(GetCurrency(PlayerBag, "Gem") >= Items.Get(SelectedItem.Id).GetAttribute(AttributeId.GemPrice));
						else
							BuyButton.Enable(GetCurrency(PlayerBag, "Gold") >= Items.Get(SelectedItem.Id).Price);
					}
					else
						SellButton.Enable(GetCurrency(ShopBag, "Gold") >= Items.Get(SelectedItem.Id).Price / 2);
					ItemPrice.enabled = true;
				}

				// Only the button that matches the item's owner is shown, so the other button's
				// enabled state is never visible.
				BuyButton.SetActive(shopItem);
				SellButton.SetActive(!shopItem);

				Selection.SetActive(true);
			}
		}

		private static long GetCurrency(ItemContainer bag, string currency)
		{
			// A missing currency item counts as zero. If a bag held two stacks of the same
			// currency, SingleOrDefault would throw.
			var item = bag.Items.SingleOrDefault(i => i.Id == currency);
			return item == null ? 0 : item.Count.Long;
		}

		private static void AddMoney(Bag bag, long value, string currency)
		{
			var item = bag.Items.SingleOrDefault(i => i.Id == currency);
			// If the bag has no currency item yet, one is created at index 0 holding the signed
			// value.
			if (item == null)
				bag.Items.Insert(0, new MemoItem(currency, value));
			else
			{
				item.Count += value;
				// A currency stack that reaches zero is removed, so the bag never shows an empty
				// stack.
				if (item.Count == 0)
					bag.Items.Remove(item);
			}
		}

		public void BagScrolled(Bag bag)
		{
		}
	}
}
