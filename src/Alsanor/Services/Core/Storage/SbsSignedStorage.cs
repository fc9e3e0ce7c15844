using System;
using System.Security.Cryptography;
using System.Text;
using Alsanor.Services.Core.Data;
using UnityEngine;

namespace Alsanor.Services.Core.Storage
{
	/// <summary>
	/// Stores each entry with an HMAC-SHA256 of its data, made with the signing key, in a second
	/// entry beside it ("userData" and "userData.sig"). An entry whose signature is missing or does
	/// not match loads as null, the same as a missing one.
	/// </summary>
	public class SbsSignedStorage
	{
		private const string SIGNATURE_SUFFIX = ".sig";

		private readonly ISbsStorage _storage;
		private readonly byte[] _key;
		private readonly object _lock = new object();

		public SbsSignedStorage(ISbsStorage storage, string signingKey)
		{
			_storage = storage;
			_key = Encoding.UTF8.GetBytes(signingKey);
		}

		public SbsRichData Load(string name)
		{
			SbsRichData data;
			SbsRichData signature;
			lock (_lock)
			{
				data = _storage.Load(name);
				if (data == null)
				{
					return null;
				}
				signature = _storage.Load(name + SIGNATURE_SUFFIX);
			}

			if (signature == null || !IsValid(data.Data, signature.Data))
			{
				Debug.LogWarning("SbsSignedStorage: signature of " + name + " does not match its data, the entry is ignored");
				return null;
			}
			return data;
		}

		/// <summary>
		/// The data is written before its signature, both under one lock, so a load never pairs a
		/// new entry with an old signature.
		/// </summary>
		public void Save(string name, string data, int formatVersion)
		{
			string signature = Sign(data);
			lock (_lock)
			{
				_storage.Save(name, data, formatVersion);
				_storage.Save(name + SIGNATURE_SUFFIX, signature, formatVersion);
			}
		}

		public void Delete(string name)
		{
			lock (_lock)
			{
				_storage.Delete(name);
				_storage.Delete(name + SIGNATURE_SUFFIX);
			}
		}

		private string Sign(string data)
		{
			using (var hmac = new HMACSHA256(_key))
			{
				return Convert.ToHexString(hmac.ComputeHash(Encoding.UTF8.GetBytes(data ?? string.Empty))).ToLowerInvariant();
			}
		}

		private bool IsValid(string data, string signature)
		{
			byte[] expected = Encoding.ASCII.GetBytes(Sign(data));
			byte[] actual = Encoding.ASCII.GetBytes(signature.Trim());
			return CryptographicOperations.FixedTimeEquals(expected, actual);
		}
	}
}
