using UnityEngine;
using System.IO;
#if !UNITY_WSA
using System.Runtime.Serialization.Formatters.Binary;
#endif

public static class SaveLoad {

	public static void SaveGame(){

		GameData.GetSharedGamedata().Save();
    }

	public static GameData LoadGame()
    {
			GameData result = GameData.Load();
			if(result == null && File.Exists(Application.persistentDataPath + "/savedGames.gd"))
			{
				FileStream file		=	File.Open(Application.persistentDataPath + "/savedGames.gd", FileMode.Open);
				#if !UNITY_WSA
				BinaryFormatter bf	=	new BinaryFormatter();
				#endif

				try{
					#if !UNITY_WSA
					return (GameData)bf.Deserialize(file);
					#else
					return null;
					#endif
				}catch{
					return new GameData();
				}finally{
					file.Close();
				}
			}
			return result;
    }
}
