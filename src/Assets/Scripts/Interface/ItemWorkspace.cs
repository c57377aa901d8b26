/*
 * A shared base for item screens. It holds the selected item and the labels describing it, moves
 * single units between item containers and rebuilds the hero preview dummy. Derived screens supply
 * Refresh, which MoveItem calls after every move.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Behaviour;
using Assets.Scripts.Common;
using Assets.Scripts.Data;
using Assets.Scripts.Database;
using Assets.Scripts.Enums;
using UnityEngine;

namespace Assets.Scripts.Interface
{
  public abstract class ItemWorkspace: BaseInterface<ItemWorkspace>
  {
    public UILabel ItemName;
    public UILabel ItemPrice;
    public UILabel ItemParams;
    public GameObject Selection;
    public HeroDummy Dummy;
    
    protected MemoItem SelectedItem;

    public abstract void Refresh();

    protected void MoveItem(MemoItem item, ItemContainer from, ItemContainer to, bool auto = false)
    {
      // Stacks match on both Id and Mod, so the same item with a different Mod gets its own stack.
      var toItem = to.Items.SingleOrDefault(i => i.Id == item.Id && i.Mod == item.Mod);

      if (toItem == null)
      {
        to.Items.Add(new MemoItem(item.Id, item.Mod.Int, 1));
      }
      else
      {
        toItem.Count++;
      }

      // Exactly one unit moves per call. A bag stack of 3 becomes 2 while the target gains 1; a
      // stack of 1 is removed from the source.
      if (item.Count > 1)
      {
        item.Count--;
      }
      else
      {
        item.Count = 0;
        from.Items.Remove(item);
        
        // Auto moves, such as the items Equip displaces, leave the current selection untouched.
        if (!auto)
        {
          ClearSelection();
        }
      }

      Refresh();
      from.Refresh();
      to.Refresh();
    }

    protected void ClearSelection()
    {
      SelectedItem = null;
      Selection.SetActive(false);
    }

    protected void RefreshDummy(MemoItem item, ItemParams itemParams)
    {
      // Builds a preview list of equipped Ids with the item swapped into its slot, applying the
      // same shield and two-handed exclusion as Equip. Types other than armor, helmet, shield and
      // weapon just reinitialize the dummy.
      var equipment = Profile.Instance.Equipped.Select(i => i.Id).ToList();

      equipment.RemoveAll(i => Items.Get(i).Type == itemParams.Type);

      switch (itemParams.Type)
      {
        case ItemType.Armor:
        case ItemType.Helmet:
          break;
        case ItemType.Shield:
          equipment.RemoveAll(i => Items.Get(i).Type == ItemType.Weapon && Items.Get(i).Tags.Contains(ItemTag.Weapon2H));
          break;
        case ItemType.Weapon:
          if (itemParams.Tags.Contains(ItemTag.Weapon2H))
          {
            equipment.RemoveAll(i => Items.Get(i).Type == ItemType.Shield);
          }
          break;
        default:
          Dummy.Initialize();
          return;
      }
      
      equipment.Add(item.Id);
      
      Dummy.InitializeEquipment(equipment);
      Dummy.Animation.PlayStand();
    }
  }
}
