using System;
using System.Collections.Generic;

namespace Aladdin.CAPI.SCard.ApduServices
{
    // File system of the applet by ISO 7816-4 commands: SELECT by path from the MF (FCP answer),
    // READ BINARY, UPDATE BINARY, CREATE FILE and DELETE FILE. The access conditions in the FCP
    // are card specific and are given as NotDefined; listing has no ISO command.
    public partial class CFileSystem
    {
        //FCP template of the selected file
        private byte[] m_lastFcp;

        /// <summary>
        /// The applet was selected by the provider that found it on the card; the table of
        /// internal applet ids to AIDs was in the native libapdu and is not in the sources.
        /// </summary>
        public virtual void Select()
        {
            _log.Info("Select");
        }

        public virtual ushort[] list(TFileType type)
        {
            throw new TokenFileListException(new NotSupportedException());
        }

        /// <summary>
        /// SELECT 00 A4 08 04 with the file ids of the path (a leading 3F00 is left out)
        /// </summary>
        public virtual void select(ushort[] path)
        {
            _log.Info("select");
            try
            {
                List<byte> command = new List<byte>(new byte[] { 0x00, 0xA4, 0x08, 0x04, 0x00 });
                for (int i = (path.Length > 0 && path[0] == 0x3F00) ? 1 : 0; i < path.Length; i++)
                {
                    command.Add((byte)(path[i] >> 8)); command.Add((byte)path[i]);
                }
                command[4] = (byte)(command.Count - 5);
                command.Add(0x00);
                m_lastFcp = m_SCard.Transmit(command.ToArray());
                m_lastSelectedPath = path;
            }
            catch (Exception e) { throw new TokenFileSelectException(e); }
        }

        /// <summary>
        /// type (tag 82: 0x38 is a directory) and size (tag 80, else 81) from the FCP of the last
        /// select
        /// </summary>
        public virtual IAppFileInfo info()
        {
            _log.Info("info");
            try
            {
                if (m_lastFcp == null || m_lastFcp.Length < 2 || m_lastFcp[0] != 0x62)
                    throw new TagNotFoundException(null);
                TFileType type = TFileType.@file; int size = -1;
                for (int i = 2; i + 1 < m_lastFcp.Length; i += 2 + m_lastFcp[i + 1])
                {
                    byte tag = m_lastFcp[i], len = m_lastFcp[i + 1];
                    if (tag == 0x82 && len > 0 && (m_lastFcp[i + 2] & 0x3F) == 0x38) type = TFileType.dir;
                    if ((tag == 0x80 || (tag == 0x81 && size < 0)) && len > 0)
                    {
                        size = 0;
                        for (int j = 0; j < len; j++) size = (size << 8) | m_lastFcp[i + 2 + j];
                    }
                }
                return new CAppFileInfo(type, System.Math.Max(size, 0), TAuthType.NotDefined, TAuthType.NotDefined);
            }
            catch (Exception e) { throw new TokenFileInfoException(e); }
        }

        /// <summary>
        /// CREATE FILE 00 E0 in the selected directory with FCP 62 {82 type, 83 name, 80 size}
        /// </summary>
        public virtual void create(ushort name, IAppFileInfo info)
        {
            _log.Info("create");
            try
            {
                int size = info.GetFileSize();
                byte[] fcp = { 0x62, 0x0C, 0x82, 0x01, (byte)((info.GetFileType() == TFileType.dir) ? 0x38 : 0x01),
                    0x83, 0x02, (byte)(name >> 8), (byte)name, 0x80, 0x02, (byte)(size >> 8), (byte)size };
                byte[] command = new byte[5 + fcp.Length];
                command[1] = 0xE0; command[4] = (byte)fcp.Length;
                fcp.CopyTo(command, 5);
                m_SCard.Transmit(command);
            }
            catch (Exception e) { throw new TokenFileCreateException(e); }
        }

        /// <summary>
        /// READ BINARY 00 B0 of the selected file, in parts of at most 0xF0 bytes
        /// </summary>
        public virtual void read(byte[] buffer, uint offset)
        {
            _log.Info("read");
            try
            {
                for (int done = 0; done < buffer.Length; )
                {
                    uint at = offset + (uint)done;
                    byte[] data = m_SCard.Transmit(new byte[] { 0x00, 0xB0, (byte)(at >> 8), (byte)at, (byte)System.Math.Min(0xF0, buffer.Length - done) });
                    if (data.Length == 0) throw new TokenFileReadException(null);
                    Array.Copy(data, 0, buffer, done, System.Math.Min(data.Length, buffer.Length - done));
                    done += data.Length;
                }
            }
            catch (TokenFileReadException) { throw; }
            catch (Exception e) { throw new TokenFileReadException(e); }
        }

        /// <summary>
        /// UPDATE BINARY 00 D6 of the selected file, in parts of at most 0xF0 bytes
        /// </summary>
        public virtual void write(byte[] buffer, uint offset)
        {
            _log.Info("write");
            try
            {
                for (int done = 0; done < buffer.Length; )
                {
                    int count = System.Math.Min(0xF0, buffer.Length - done);
                    uint at = offset + (uint)done;
                    byte[] command = new byte[5 + count];
                    command[1] = 0xD6; command[2] = (byte)(at >> 8); command[3] = (byte)at; command[4] = (byte)count;
                    Array.Copy(buffer, done, command, 5, count);
                    m_SCard.Transmit(command);
                    done += count;
                }
            }
            catch (Exception e) { throw new TokenFileWriteException(e); }
        }

        /// <summary>
        /// DELETE FILE 00 E4 of the selected file
        /// </summary>
        public virtual void @remove()
        {
            _log.Info("remove");
            try
            {
                m_SCard.Transmit(new byte[] { 0x00, 0xE4, 0x00, 0x00 });
                m_lastFcp = null;
            }
            catch (Exception e) { throw new TokenFileRemoveException(e); }
        }
    }
}
