/*
 * Rewrites every chunk CRC in a PNG byte array made by Unity's encoder, using the standard CRC-32
 * with a 256-entry lookup table that correctCRCsInPNG rebuilds on each call before update_crc
 * reads it.
 */
using UnityEngine;

public class PNG : MonoBehaviour
{
    public	static	uint[]	crc_table;

/* Table of CRCs of all 8-bit messages. */
public static void make_crc_table()
{
	crc_table = new uint[256];

  uint c;
  for (int n = 0; n < 256; n++)
  {
    c = (uint) n;
    for ( int k = 0; k < 8; k++)
    {
	      if ((c & 1) == 1)
	        c = 0xedb88320 ^ (c >> 1);
      else
        c = c >> 1;
    }
    crc_table[n] = c;
  }

}

public static uint update_crc(uint crc, byte[] buffor, int offset, int len)
{
  uint d;
  uint c = crc;

	for( int n = len; n > 0; n-- )
	{
		d = (uint) buffor[ len - n + offset];
		c = crc_table[(c ^ d) & 0xFF] ^ (c >> 8);
	}
  return c;
}

public	static	void	correctCRCsInPNG(byte[]	PNG_FILE)
{
		make_crc_table();
		
		// Skips the 8-byte PNG signature; each chunk is a 4-byte big-endian length, a 4-byte type,
		// the data, then a 4-byte CRC.
		int	offset = 8;
		
		while( offset < PNG_FILE.Length )
		{
			int data_len = 0;
			for( int i = 0; i < 4; i++)  // bajty na długość bufforu w big endian
				data_len += PNG_FILE[offset+i] << (8*(3 - i));

			uint	new_CRC_of_file = 0;
	
			// The CRC covers the type and data but not the length field, starting from all ones
			// and inverted at the end.
			new_CRC_of_file = update_crc( 0xFFFFFFFF, PNG_FILE,  offset + 0x4, 4 );
			new_CRC_of_file = update_crc( new_CRC_of_file, PNG_FILE,  offset + 0x8, data_len );
			new_CRC_of_file = new_CRC_of_file ^ 0xFFFFFFFF;
			
			PNG_FILE[ offset + 0x4 + 0x4 + data_len + 0 ] = (byte)( (new_CRC_of_file >> 24) & 0xFF );
			PNG_FILE[ offset + 0x4 + 0x4 + data_len + 1 ] = (byte)( (new_CRC_of_file >> 16) & 0xFF );
			PNG_FILE[ offset + 0x4 + 0x4 + data_len + 2 ] = (byte)( (new_CRC_of_file >> 8) & 0xFF );
			PNG_FILE[ offset + 0x4 + 0x4 + data_len + 3 ] = (byte)( new_CRC_of_file & 0xFF );
			
			// Moves past length, type, data and CRC, so a zero-length chunk advances 12 bytes.
			offset += 8 + data_len + 4;
		}
}

public	static	byte[]	IDEncodeToPNG(Texture2D texture)
{
		byte[] png = texture.EncodeToPNG();
		
		correctCRCsInPNG( png );
		
		return png;
}
}
