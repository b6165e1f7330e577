/*
 * Static helpers shared across scenes. They give the visible world bounds of the main orthographic
 * camera, build colours from bytes or hex text, and read and write a hex-shaped board stored in a
 * rectangular array. Coroutines animate a number, fade text or images, and spin an object. A
 * caller must start each coroutine with StartCoroutine, and each steps by Time.deltaTime.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class Utilities : MonoBehaviour {

	public static Bounds OrthographicBounds()
	{
		// Example: orthographic size 5 on a 1080x1920 screen gives a 5.625 by 10 world box centred
		// on the camera.
		float screenAspect = (float)Screen.width / Screen.height;
		float cameraHeight = Camera.main.orthographicSize * 2;
		Bounds bounds = new Bounds(
			Camera.main.transform.position,
			new Vector3(cameraHeight * screenAspect, cameraHeight, 0));
		return bounds;
	}

	public static Color getColorFromRGB(int red, int green, int blue)
	{
		return new Color(red / 255.0f, green / 255.0f, blue / 255.0f, 1);
	}

	public static Color getLighterColor(Color color)
	{
		// Keeps the colour channels and only sets alpha to 0.3.
		return new Color(color.r, color.g, color.b, 0.3f);
	}

    public static Color hexToColor(string hex)
    {
        hex = hex.Replace("0x", "");//in case the string is formatted 0xFFFFFF
        hex = hex.Replace("#", "");//in case the string is formatted #FFFFFF
        byte a = 255;//assume fully visible unless specified in hex
        // Example: "#FF8000" gives 255, 128, 0 with alpha 255. Fewer than six digits makes
        // Substring throw, and non-hex characters make Parse throw.
        byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
        //Only use alpha if the string has enough characters
        if (hex.Length == 8)
        {
            a = byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
        }
        return new Color32(r, g, b, a);
    }

    public static TileData GetHexMatrixValue(TileData[,] hexMatrix, int N, Hex h)
    {
        int row = h.s + N;
        // The row comes from s, and the column is reduced by s when s is negative; with N 2, s -1
        // and q 1 this gives row 1, column 2. Indexes outside the array return null.
        int column = h.q + N + Mathf.Min(0, h.s);
        if (row >= 0 && row < hexMatrix.GetLength(0) && column >= 0 && column < hexMatrix.GetLength(1))
        {
            return hexMatrix[row, column];
        }
        else return null;
    }

    public static GameObject GetHexMatrixValue(GameObject[,] hexMatrix, int N, Hex h)
    {
        int row = h.s + N;
        int column = h.q + N + Mathf.Min(0, h.s);
        if (row >= 0 && row < hexMatrix.GetLength(0) && column >= 0 && column < hexMatrix.GetLength(1))
        {
            return hexMatrix[row, column];
        }
        else return null;
    }

    /// <summary>
    /// Uses the same mapping as the getters; returns false and writes nothing when the cell lies
    /// outside the array.
    /// </summary>
    public static bool SetHexMatrixValue(GameObject[,] hexMatrix, int N, Hex h, GameObject value)
    {
        int row = h.s + N;
        int column = h.q + N + Mathf.Min(0, h.s);
        if (row >= 0 && row < hexMatrix.GetLength(0) && column >= 0 && column < hexMatrix.GetLength(1))
        {
            hexMatrix[row, column] = value;
            return true;
        }

        return false;
    }

    public static IEnumerator CoroutineIncreasePoint(Text text, float duration, int fromValue, int toValue)
    {
        float currentTime = 0f;
        while (currentTime < duration)
        {
            yield return new WaitForSeconds(Time.deltaTime);

            // Progress is read before currentTime grows, so the first value shown is fromValue;
            // the final line forces toValue exactly.
            text.text = Mathf.RoundToInt(Mathf.Lerp(fromValue, toValue, (currentTime / duration))).ToString();
            currentTime += Time.deltaTime;
        }

        text.text = toValue.ToString();
        yield break;
    }

    public static IEnumerator CoroutineFadeOutText(Text text, float waitTime)
    {

        float duration = 1f;

        float currentTime = 0f;

        yield return new WaitForSeconds(waitTime);

        while (currentTime < duration)
        {
            yield return new WaitForSeconds(Time.deltaTime);

            // After the initial wait, alpha falls from 1 to 0 over one second while the colour
            // channels stay as they are.
            float alpha = Mathf.Lerp(1f, 0f, (currentTime / duration));

            text.color = new Color(text.color.r, text.color.g, text.color.b, alpha);
            currentTime += Time.deltaTime;
        }

        text.color = new Color(text.color.r, text.color.g, text.color.b, 0f);

        yield break;
    }

    public static IEnumerator CoroutineFadeOutImage(Image image, float waitTime)
    {

        float duration = 1f;

        float currentTime = 0f;

        yield return new WaitForSeconds(waitTime);

        while (currentTime < duration)
        {
            yield return new WaitForSeconds(Time.deltaTime);

            // Same timing as the text fade, applied to the image colour.
            float alpha = Mathf.Lerp(1f, 0f, (currentTime / duration));

            image.color = new Color(image.color.r, image.color.g, image.color.b, alpha);
            currentTime += Time.deltaTime;
        }

        image.color = new Color(image.color.r, image.color.g, image.color.b, 0f);

        yield break;
    }

    public static IEnumerator CoroutineRotateForever(GameObject gameObject)
    {

        float duration = 5f;

        float currentTime = 0f;

        while (currentTime < duration)
        {
            yield return new WaitForSeconds(Time.deltaTime);

            // Turns one full revolution about the z axis over five seconds, then ends.
            float rotation = Mathf.Lerp(360f, 0f, (currentTime / duration));

            gameObject.transform.rotation = Quaternion.AngleAxis(rotation, Vector3.forward);

            currentTime += Time.deltaTime;
        }

        yield return null;
    }
}
