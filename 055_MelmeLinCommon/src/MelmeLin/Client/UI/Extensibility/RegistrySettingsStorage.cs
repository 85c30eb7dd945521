using System;
using System.Collections;
using System.ComponentModel;
using SYRERIX.Common;
using Microsoft.Win32;


namespace MelmeLin.Client.UI.Extensibility
{

   // ---------------------------------------------------------------------------
   public abstract class RegistrySettingsStorage : ISettingsStorage, INotifyPropertyChanged,
      MelmeLin.Common.RegistrySettingsStorage.ISettingsStorageNonComponent
   {
      // ---------------------------------------------------------------------------
      protected RegistrySettingsStorage(RegistryKey root, string path)
      {
         // Both are required, because every key path is built from the root and this base path.
         Helpers.CheckNull(root, "Root");
         Helpers.CheckNull(path, "Path");
         _root = root;
         _regPath = path;
      }

      // ---------------------------------------------------------------------------
      public object this[string Component, string Property]
      {
         get { return this[Component, Property, null]; }
         set {
            // The key path is the base path plus the component name. For example, base
            // "Software\App" and component "Ui" give "Software\App\Ui". CreateSubKey creates any
            // missing keys and opens the key for writing.
            string          path = _regPath + "\\" + Component;      // Клубы: путь к ключу реестра
            object         value_old = null;                         // Клюбы: значение в реестре до изменения
            using (RegistryKey    key = _root.CreateSubKey (path))   // Клюбы: создание ключа реестра и перемещение в него
            {
               // The old value is read from the same open key just before it is overwritten, so
               // the comparison below sees exactly the value that was replaced.
               value_old = key.GetValue (Property);                  // Клубы: запоминание существующего значения
               if (value == null)
                  key.DeleteValue (Property, false);
               else
                  key.SetValue (Property, value);                    // Клубы: запись значения в ключ
            }

            bool           changed = false;
            // Registry multi-string values come back as arrays, and array Equals compares
            // references. Lists are therefore compared element by element: same count and
            // pairwise-equal elements means no change.
            if (value_old is IList && value is IList)// Клубы: если тип значения свойства до и новый - IList ...
            {
               IList          list1 = value_old as IList;
               IList          list2 = value as IList;
               if (list1.Count != list2.Count)       // Коридор: ... и размеры списков не равны..
                  changed = true;                    // Коридор: ... то считаем список изменившимся
               else for (int i=0; i<list1.Count; i++)// Коридор: Если размер списков равен, то по
                  if (!list1[i].Equals (list2[i]))   // Коридор: ... по каждому из элементов в списках..
                  {
                     changed = true;                 // Коридор: ... проверяем на равенство элементов в один-для-одного..
                     break;                          // Коридор: .. если хоть один элемент не равен, считаем список изменившимся
                  }
            }
            else if (value_old == null && value != null) // Коридор: значения не было, а теперь оно задано, то..
               changed = true;                           // Коридор: .. ..считаем, что свойство изменилось
            else if (value_old != null && value == null) // Коридор: значение было, а теперь оно сброшено, то..
               changed = true;                           // Коридор: .. ..считаем, что свойство изменилось
            else if (value_old != null && !value_old.Equals (value)) // Коридор: все остальные, не специальные случаи проверяем на изменение свойства
               changed = true;

            if (changed) // Коридор: если свойство было изменено, то ..
            {  
               string  valueOld = value_old != null ? value_old.ToString() : "<undefined value>";

               if (value_old is IList) 
               {   valueOld = "'";
                  foreach (object val in (IList)value_old) 
                     valueOld += val + ", ";
                  valueOld += "'";
               }

               string  valueNew = value != null ? value.ToString () : "<undefined value>";

               if (value is IList) 
               {   valueNew = "'";
                  foreach (object val in (IList)value) 
                     valueNew += val + ", ";
                  valueNew += "'";
               }
               // The event fires after the key has been closed, so a handler reading the setting
               // back gets the new value. The event carries only the property name, not the
               // component.
               if (PropertyChanged != null) // Коридор: .. если кто-то подписался на событие, то их ..
                  PropertyChanged (this, new PropertyChangedEventArgs (Property));      // Коридор: .. уведомляем о произошедшем событии
            }
         }
      }

      // ---------------------------------------------------------------------------
      public object this[string Component, string Property, object Default]
      {
         get
         {
            string        path = _regPath + "\\" + Component; // Клубы: путь к ключу реестра
            object        value = null;                       // Клюбы: хранит значение ключа
            // The key is opened read-only. A missing component key and a missing value both yield
            // Default.
            using (RegistryKey key = _root.OpenSubKey(path))  // Клубы: поиск ключа пути в реестре
            {
               if (key == null)                               // Клубы: не найден ключ
                  return Default;                             // Клубы: вернули по умолчанию
               value = key.GetValue(Property, Default);       // Клубы: значение найденного ключа
            }
            return value;                                     // Коридор: vозвращаем найденое значение
         }
      }

      // ---------------------------------------------------------------------------
      public      event PropertyChangedEventHandler PropertyChanged;

      private readonly RegistryKey _root;
      private readonly string _regPath;
   }
}
