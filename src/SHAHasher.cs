/*
 * Computes a lowercase hexadecimal SHA-256 digest over a range of strings by joining their UTF-8
 * bytes, and checks a given digest against it while ignoring case.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;

public class SHAHasher {
	public static string GetHash(string[] input)
	{
		return GetHash(input, 0, input.Length);
	}

	public static string GetHash(string[] input, int start, int length)
	{
		SHA256Managed hasher = new SHA256Managed();
		
		if(hasher == null)
		{
			Debug.Log("Could not create hasher");
			return "0";
		}
		
		byte[][] stringBytes = new byte[length][];
		int totalStringBytes = 0;
		
		UTF8Encoding encoding = new UTF8Encoding();
		
		// The strings are joined with no separator, so {"ab","c"} and {"a","bc"} give the same
		// hash.
		for(int i = start; i < start + length; i++)
		{
			stringBytes[i - start] = encoding.GetBytes(input[i]);
			totalStringBytes += stringBytes[i - start].Length;
		}
		
		byte[] bytesToHash = new byte[totalStringBytes];
		int currentBytesToHashIndex = 0;
		
		for(int i=0; i < stringBytes.Length;i++)
		{
			for(int j=0; j < stringBytes[i].Length;j++)
			{
				bytesToHash[currentBytesToHashIndex] = stringBytes[i][j];
				currentBytesToHashIndex++;
			}
		}
		
		byte[] hashedBytes = hasher.ComputeHash(bytesToHash);
		
		StringBuilder hash = new StringBuilder();
		
		for(int i=0; i < hashedBytes.Length; i++)
		{
			// Each byte gives two hex digits, so the result is 64 characters long.
			hash.Append(hashedBytes[i].ToString("x2"));
		}
		
		return hash.ToString();
	}

	public static bool VerifyHash(string[] input, string hash)
	{
		return VerifyHash(input, 0, input.Length, hash);
	}

	public static bool VerifyHash(string[] input, int start, int length, string hash)
	{
		// start and length must lie within the input array, otherwise indexing throws.
		string myHash = GetHash(input, start, length);

		StringComparer comparer = StringComparer.OrdinalIgnoreCase;
		
		if(comparer.Compare(myHash, hash)==0)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
}
