using System.IO;
#if !UNITY_WSA
using System.Runtime.Serialization.Formatters.Binary;
#endif
using UnityEngine;


[System.Serializable]
public class SaveDataBundle
{
    public float m_coins;

    public static SaveDataBundle FromByteArray(byte[] array)
    {
        if (array != null && array.Length > 0)
        {
			#if !UNITY_WSA
			using (MemoryStream memStream = new MemoryStream(array))
			{
				try
				{
					BinaryFormatter bf = new BinaryFormatter();
					// Reads the object -> may throw exception if different
					return (SaveDataBundle)bf.Deserialize(memStream);
				}
				catch (System.Exception ex)
				{
					Debug.LogError("Error when reading stream: " + ex.Message);
				}
			}
			#else
			Debug.LogWarning("SaveDataBundle disabled for Win32!");
			#endif
            return null;
        }
        Debug.LogWarning("Serialization of zero sized array!");
        return null;
    }

    public static byte[] ToByteArray(SaveDataBundle bundle)
    {
		#if !UNITY_WSA

		BinaryFormatter bf = new BinaryFormatter();
		using(MemoryStream memStream = new MemoryStream())
		{
			bf.Serialize(memStream,bundle);
			return memStream.ToArray();
		}
		#else
		Debug.LogWarning("SaveDataBundle disabled for Win32!");
		return null;
		#endif
    }
}
