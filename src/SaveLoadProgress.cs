using UnityEngine;
using System;
#if !UNITY_WSA
using System.Runtime.Serialization.Formatters.Binary;
#endif
using System.IO;

public static class SaveLoadProgress {
	public static void SaveGame(){
		ProgressData data	=	ProgressData.GetSharedProgressData();
		#if !UNITY_WSA

		BinaryFormatter bf	=	new BinaryFormatter();
		FileStream file		=	File.Create(Application.persistentDataPath + "/progress.gd");
		bf.Serialize (file, data);
		file.Close();
		#endif
    }
    public static ProgressDataOld LoadGame()
    {
		if(File.Exists(Application.persistentDataPath + "/progress.gd"))
		{
			FileStream file		=	File.Open(Application.persistentDataPath + "/progress.gd", FileMode.Open);
			#if !UNITY_WSA
			BinaryFormatter bf	=	new BinaryFormatter();
			#endif
			try{
				#if !UNITY_WSA
				return (ProgressDataOld)bf.Deserialize(file);
				#else
				return null;
				#endif
			}catch{
				return new ProgressDataOld();
			}finally{
				file.Close();
			}
		}
		return new ProgressDataOld();
    }
    public static ProgressData LoadGame2()
    {
		if(File.Exists(Application.persistentDataPath + "/progress.gd"))
		{
			FileStream file		=	File.Open(Application.persistentDataPath + "/progress.gd", FileMode.Open);
			#if !UNITY_WSA
			BinaryFormatter bf	=	new BinaryFormatter();
			#endif
			try{
				#if !UNITY_WSA
				return (ProgressData)bf.Deserialize(file);
				#else
				return null;
				#endif
			}
			catch (Exception ex){
				return new ProgressData();
			}finally{
				file.Close();
			}
		}
        else
            return new ProgressData();
    }
}
