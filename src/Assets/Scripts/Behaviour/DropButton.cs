/*
 * Pickups dropped in battle fall until they pass a randomly chosen ground line, then land, become
 * clickable and, when touched or hovered while the hero is alive, run a subclass Action that hands
 * the drop to the battle UI and plays an exit. DropButtonBase owns the fall, landing and exit,
 * while DropCoinButton and DropItemButton supply the Action. Start must run before Update, since
 * it caches and disables the collider that Update later enables.
 */
using Assets.Scripts.Common;
using UnityEngine;

namespace Assets.Scripts.Behaviour
{
    public abstract class DropButtonBase : GameButton
    {
        private Collider2D _collider;
        private readonly float _groundLine = CRandom.GetRandom(-40, 50);

        public void Start()
        {
            // Lower ground lines draw on top: a line of -40 gives depth 1040, and a line of 50
            // gives 950.
            GetComponent<UITexture>().depth = 1000 - (int) _groundLine;

            _collider = GetComponent<Collider2D>();
            _collider.enabled = false;
        }

        public void Update()
        {
            if (Interface.UI.Battle.Hero == null || Interface.UI.Battle.Hero.Health <= 0)
            {
                return;
            }

            // After the snap, y equals the line rather than being below it, so landing runs only
            // once; removing the rigidbody stops gravity.
            if (transform.localPosition.y < _groundLine)
            {
                var position = transform.localPosition;
                position.y = _groundLine;
                transform.localPosition = position;
                Destroy(GetComponent<Rigidbody2D>());
                _collider.enabled = true;
            }

            if (_collider.enabled && Interface.UI.Battle.Hero != null && Interface.UI.Battle.Hero.Health > 0)
            {
                foreach (var touch in Input.touches)
                {
                    if (_collider.bounds.Contains(Camera.main.ScreenToWorldPoint(touch.position)))
                    {
                        Action();
                        break;
                    }
                }
            }
        }

        public void OnHover(bool hover)
        {
            if (hover && Interface.UI.Battle.Hero != null && Interface.UI.Battle.Hero.Health > 0)
            {
                Action();
            }
        }

        protected void Destroy()
        {
            foreach (var ts in GetComponents<TweenScale>())
            {
                ts.enabled = true;
            }

            foreach (var tp in GetComponents<TweenPosition>())
            {
                // The tween offsets become relative to where the drop landed.
                tp.from += transform.localPosition;
                tp.to += transform.localPosition;
                tp.enabled = true;
            }

            foreach (var ta in GetComponents<TweenAlpha>())
            {
                ta.enabled = true;
            }

            // Removing this script first stops Update and hover from calling Action again during
            // the half-second exit.
            Destroy(this);
            Destroy(GetComponent<Rigidbody2D>());
            Destroy(GetComponent<Collider2D>(), Time.deltaTime);
            Destroy(gameObject, 0.5f);
        }

        /// <summary>
        /// Overriding Tween with an empty body means pressing a drop does not animate it; only the
        /// exit tweens do.
        /// </summary>
        protected override void Tween(bool down)
        {
        }
    }

    public class DropCoinButton : DropButtonBase
    {
        protected override void Action()
        {
            // Params holds the coin amount, and int.Parse throws if it is not an integer.
            Interface.UI.Battle.CollectCoin(transform.position, int.Parse(Params));
            Destroy();
        }
    }

    public class DropItemButton : DropButtonBase
    {
        protected override void Action()
        {
            int rarity;
            switch (Database.Items.Get(Params).Type)
            {
                case Enums.ItemType.Weapon:
                case Enums.ItemType.Shield:
                case Enums.ItemType.Armor:
                case Enums.ItemType.Helmet:
                    // Only equipment rolls a rarity: below 10 gives -2, below 30 gives -1, below
                    // 70 gives 0, below 90 gives 1, and anything else gives 2, so a roll of 45
                    // yields 0.
                    var roll = CRandom.GetRandom(0, 101);
                    if (roll < 10)
                    {
                        rarity = -2;
                    }
                    else if (roll < 30)
                    {
                        rarity = -1;
                    }
                    else if (roll < 70)
                    {
                        rarity = 0;
                    }
                    else if (roll < 90)
                    {
                        rarity = 1;
                    }
                    else
                    {
                        rarity = 2;
                    }
                    break;
                default:
                    rarity = 0;
                    break;
            }

            Interface.UI.Battle.PickupDrop(transform.position, Params, rarity);
            Destroy();
        }
    }
}
