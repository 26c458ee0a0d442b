// Stands in for the OpenUDID plugin (OpenUDIDBinding): the device id is a stable id of this
// machine, /etc/machine-id when present, otherwise a hex MD5 of the machine and user names.

using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class OpenUDIDBinding
{
	public static string getIdentifier()
	{
		string id = string.Empty;

		if (File.Exists("/etc/machine-id"))
			id = File.ReadAllText("/etc/machine-id").Trim();

		if (id.Length == 0)
			id = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant();

		Player.Log("OpenUDIDBinding.getIdentifier: " + id);
		return id;
	}
}
