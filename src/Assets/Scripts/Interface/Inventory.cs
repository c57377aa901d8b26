/*
 * An inventory screen that moves items one unit at a time between the hero's bag and equipment,
 * both bound to the profile's lists when the screen opens. SelectItem shows an item's name, price
 * and description. Equip first moves out whatever the new item would clash with, then moves the
 * selected item in, and Remove sends it back to the bag. After each change the hero status and the
 * preview dummy are rebuilt. Refresh decides which of the Equip and Remove buttons is shown and
 * enabled.
 */
using System.Linq;
using Assets.Scripts.Common;
using Assets.Scripts.Data;
using Assets.Scripts.Database;
using Assets.Scripts.Enums;

namespace Assets.Scripts.Interface
{
  public class Inventory: ItemWorkspace
  {
    public Behaviour.Equipment Equipment;
    public Behaviour.Bag PlayerBag;
    public GameButton EquipButton, RemoveButton;
    public Behaviour.HeroStatus HeroStatus;

    public override void OnOpen()
    {
      // These are passed by ref, so Initialize receives the profile's list fields themselves
      // rather than their current values.
      Equipment.Initialize(ref Profile.Instance.Equipped);
      PlayerBag.Initialize(ref Profile.Instance.Items);
      
      ClearSelection();

      Equipment.Refresh();
      PlayerBag.Refresh();
      
      HeroStatus.Refresh();
      Dummy.Initialize();
    }

    public void SelectItem(MemoItem item)
    {
      SelectedItem = item;

      var itemParams = Items.Get(SelectedItem);
      ItemName.SetText(itemParams.Name);
      ItemPrice.SetLocalizedText("{0} %GoldPrice%", itemParams.Price);
      ItemParams.SetLocalizedText(itemParams.GetDescription());

      Refresh();
    }

    public void Equip()
    {
      var itemParams = Items.Get(SelectedItem);
      // This only tells whether any item of the same type is worn. The potion and ring branches
      // then count units across all such stacks.
      var equippedItem = Equipment.Items.LastOrDefault(i => Items.Get(i).Type == itemParams.Type);

      if (equippedItem != null)
      {
        if (itemParams.Type == ItemType.Potion)
        {
          var potions = Equipment.Items.Where(i => Items.Get(i).Type == ItemType.Potion).ToList();
          
          long potionsCount = 0;
          
          foreach (var potion in potions)
          {
            // Limits count units, not stacks. Potion stacks of 2 and 1 give 3, so equipping
            // another potion first returns one unit from the last potion stack to the bag; rings
            // work the same way with a limit of 2.
            potionsCount += potion.Count.Long;
          }
          
          if (potionsCount == 3)
          {
            MoveItem(potions.Last(), Equipment, PlayerBag, true);
          }
        }
        else if (itemParams.Type == ItemType.Ring)
        {
          var rings = Equipment.Items.Where(i => Items.Get(i).Type == ItemType.Ring).ToList();
          
          long ringsCount = 0;
          
          foreach (var ring in rings)
          {
            ringsCount += ring.Count.Long;
          }
          
          if (ringsCount == 2)
          {
            MoveItem(rings.Last(), Equipment, PlayerBag, true);
          }
        }
        else
        {
          // Every other type allows one worn item, so the one already worn goes back to the bag.
          MoveItem(equippedItem, Equipment, PlayerBag, true);
        }
      }
      
      if (itemParams.Tags.Contains(ItemTag.Weapon2H))
      {
        // SingleOrDefault assumes at most one shield is equipped; more than one would make it
        // throw.
        var shield = Equipment.Items.SingleOrDefault(i => Items.Get(i).Type == ItemType.Shield);

        if (shield != null)
        {
          MoveItem(shield, Equipment, PlayerBag, true);
        }
      }
      else if (itemParams.Type == ItemType.Shield)
      {
        var weapon2H = Equipment.Items.SingleOrDefault(i =>
        {
          var itemParamsEx = Items.Get(i);
          return itemParamsEx.Type == ItemType.Weapon && itemParamsEx.Tags.Contains(ItemTag.Weapon2H);
        });

        if (weapon2H != null)
        {
          MoveItem(weapon2H, Equipment, PlayerBag, true);
        }
      }

      // The selected item moves last, after anything it clashes with has left the equipment.
      // Because auto is false, the selection is cleared if this was the last unit of the bag
      // stack.
      MoveItem(SelectedItem, PlayerBag, Equipment);

      HeroStatus.Refresh();
      Dummy.Initialize();
      
      SingleScript<AudioPlayer>.Instance.PlayEffect(SingleScript<AudioPlayer>.Instance.InventoryActions);
    }

    public void Remove()
    {
      MoveItem(SelectedItem, Equipment, PlayerBag);
      
      HeroStatus.Refresh();
      ClearSelection();
      Dummy.Initialize();
      
      SingleScript<AudioPlayer>.Instance.PlayEffect(SingleScript<AudioPlayer>.Instance.InventoryActions);
    }

    public override void Refresh()
    {
      if (SelectedItem == null)
      {
        Selection.SetActive(false);
      }
      else
      {
        var isSelectedItemInBag = PlayerBag.Items.Contains(SelectedItem);
        var selectedParams = Items.Get(SelectedItem);

        // Types outside these six cannot be worn, so both buttons are disabled for them.
        if (selectedParams.Type != ItemType.Helmet && selectedParams.Type != ItemType.Armor && selectedParams.Type != ItemType.Weapon &&
            selectedParams.Type != ItemType.Shield && selectedParams.Type != ItemType.Ring && selectedParams.Type != ItemType.Potion)
        {
          EquipButton.Enable(false);
          RemoveButton.Enable(false);
        }
        else if (isSelectedItemInBag)
        {
          var heroCharacteristics = Calculator.GetHeroCharacteristics();
          
          // Equip is enabled only when every required attribute is at or below the hero's computed
          // value; for example, ReqStrength 12 against Strength 10 disables it.
          if (selectedParams.GetAttribute(AttributeId.ReqConstitution) > heroCharacteristics.Constitution ||
              selectedParams.GetAttribute(AttributeId.ReqConcentration) > heroCharacteristics.Concentration ||
              selectedParams.GetAttribute(AttributeId.ReqStrength) > heroCharacteristics.Strength ||
              selectedParams.GetAttribute(AttributeId.ReqDexterity) > heroCharacteristics.Dexterity ||
              selectedParams.GetAttribute(AttributeId.ReqIntelligence) > heroCharacteristics.Intelligence)
          {
            EquipButton.Enable(false);
          }
          else
          {
            EquipButton.Enable();
          }
        }
        else
        {
          RemoveButton.Enable();
        }

        // Gold gets no price line.
        ItemPrice.enabled = SelectedItem.Id != "Gold";
        EquipButton.SetActive(isSelectedItemInBag);
        RemoveButton.SetActive(!isSelectedItemInBag);
        Selection.SetActive(true);
      }
    }
  }
}
