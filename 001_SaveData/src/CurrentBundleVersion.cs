/*
 * Exposes the bundle version as one read-only static string.
 */
using UnityEngine;

public static class CurrentBundleVersion {
	public static readonly string version = "1.2.7.1";
}
