/*
 * Represents one PKCS#11 slot of the store's provider. The constructor reads the slot information
 * once through the provider's module, so Name and GetCard report that snapshot: a token inserted
 * later is not seen until a new Slot is built.
 */
namespace Aladdin.CAPI.PKCS11
{
    using System;
    using Aladdin.ASN1.ISO;
    using System.Security.Cryptography.X509Certificates;
    using System.Security.AccessControl;
    using Aladdin.CAPI;
    using Aladdin.ASN1;
    using System.Security.Cryptography;
    using System.Reflection;

    // Считыватель
    public class Slot : Aladdin.CAPI.IReader
    {
  // Конструктор
  internal Slot(ProviderStore store, uint slotID) { this.store = store; this.slotID = slotID; info = Provider.Module.GetSlotInfo(slotID); }

  // Хранилище и провайдер
  public  ProviderStore Store   { get { return store; } } 
  /// <summary>
  /// The cast requires the store's provider to be a BaseProvider, and the constructor already
  /// depends on this.
  /// </summary>
  public    BaseProvider Provider { get { return (BaseProvider)store.Provider; } }

  // Дескриптор слота
  public uint   ID { get { return slotID; } }
  // Информация о считывателе
  public SlotInfo Info { get { return info; } }
  
  // Cчититыватель / имя
  public virtual string Name { get { 


	   // BaseProvider.FindSlot matches reader names against this same description.
	   return info.SlotDescription;
	  } 
  }

  // Получить карту
  public virtual ICard GetCard() { return ((info.Flags & PKCS11.CKF_TOKEN_PRESENT) != 0) ? new Token(this) : null; }

  // Ключи и значения
  private ProviderStore store;
  private uint      slotID;
  private SlotInfo    info;
    }
}
