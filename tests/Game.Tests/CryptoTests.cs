/*
 * Checks the two crypto helpers against fixed inputs. RijndaelTool makes a round trip with a
 * 32-byte key and a 16-byte IV, and its argument checks are tested too. SHAHasher is tested for
 * how it joins strings before hashing and how it verifies.
 */
using System;
using System.Linq;
using Xunit;

public class CryptoTests : GameTest
{
	static readonly byte[] Key = Enumerable.Range(1, 32).Select(i => (byte)i).ToArray();
	static readonly byte[] IV = Enumerable.Range(100, 16).Select(i => (byte)i).ToArray();

	[Fact]
	public void RijndaelEncryptsAndDecryptsBackAndRefusesEmptyArguments()
	{
		byte[] secret = RijndaelTool.EncryptStringToBytes("Ünlock: 42", Key, IV);
		// The short text comes back as a single 16-byte block.
		Assert.Equal(16, secret.Length);
		Assert.Equal("Ünlock: 42", RijndaelTool.DecryptStringFromBytes(secret, Key, IV));

		// Empty inputs are refused the same way as nulls, and each exception names the parameter
		// it rejects.
		Assert.Equal("plainText", Assert.Throws<ArgumentNullException>(() => RijndaelTool.EncryptStringToBytes("", Key, IV)).ParamName);
		Assert.Equal("Key", Assert.Throws<ArgumentNullException>(() => RijndaelTool.EncryptStringToBytes("x", new byte[0], IV)).ParamName);
		Assert.Equal("IV", Assert.Throws<ArgumentNullException>(() => RijndaelTool.EncryptStringToBytes("x", Key, null)).ParamName);
		Assert.Equal("cipherText", Assert.Throws<ArgumentNullException>(() => RijndaelTool.DecryptStringFromBytes(new byte[0], Key, IV)).ParamName);
		Assert.Equal("Key", Assert.Throws<ArgumentNullException>(() => RijndaelTool.DecryptStringFromBytes(secret, null, IV)).ParamName);
	}

	[Fact]
	public void ShaHasherHashesJoinedStringsAndVerifiesOnlyTheSameText()
	{
		string hash = SHAHasher.GetHash(new[] { "a", "bc" });
		Assert.Equal("ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad", hash);
		// The strings are joined with no separator, so "ab" and "c" match "a" and "bc"; the hex
		// digest is also compared without regard to case.
		Assert.True(SHAHasher.VerifyHash(new[] { "ab", "c" }, hash.ToUpper()));
		// This overload hashes a slice of the array, starting at index 1 and taking one string.
		Assert.True(SHAHasher.VerifyHash(new[] { "x", "abc", "y" }, 1, 1, hash));
		Assert.False(SHAHasher.VerifyHash(new[] { "abd" }, hash));
	}
}
