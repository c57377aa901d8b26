/*
 * Shows and hides a screen through Panel: Open activates it before OnOpen, Close calls OnClose
 * before deactivating, and Opened reads the panel's own flag.
 */
using Assets.Scripts.Common;
using UnityEngine;

namespace Assets.Scripts.Interface
{
  public abstract class BaseInterface<T>: SingleScript<T> where T: Script
  {
    public GameObject Panel;

    public bool Opened
    {
      get { return Panel.activeSelf; }
    }

    public void Open()
    {
      Panel.SetActive(true);
      OnOpen();
    }

    public void Close()
    {
      OnClose();
      Panel.SetActive(false);
    }

    public virtual void OnOpen()
    {
    }

    public virtual void OnClose()
    {
    }
  }
}
