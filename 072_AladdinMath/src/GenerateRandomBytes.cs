using System;

namespace Aladdin.Math
{
  ///////////////////////////////////////////////////////////////////////
  // delegates

  public delegate void GenerateRandomBytes(byte[] bytes, int ofs, int len);
}
