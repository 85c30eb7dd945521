/*
 * Holds one fixed Guid that identifies the standalone account system type.
 */
using System;

namespace MelmeLin.Common.AccountSystem {
   public class AccountSystemConstants {
      public static readonly Guid StandaloneAccountSystemTypeId
         = new Guid("B65D13F1-2EE4-4E9D-8C12-EBF4F3A9DFAD");
   }
}
