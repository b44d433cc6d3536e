using System.IO;
using UnityEngine;
using Xunit;

// Every test starts a fresh game on the one engine stand-in, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Test data the game does not ship: sounds are missing art, so a test that listens writes a short
/// silent clip where the game looks for it.
/// </summary>
public static class Support
{
    /// <summary>
    /// Writes a silent 16-bit mono WAV of the given length at Resources/path.wav.
    /// </summary>
    public static void WriteClip(string path, float seconds)
    {
        int samples = (int)(8000 * seconds);
        string file = Path.Combine(Resources.folder, path + ".wav");
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        using (BinaryWriter w = new BinaryWriter(File.Create(file)))
        {
            w.Write("RIFF".ToCharArray()); w.Write(36 + samples * 2); w.Write("WAVEfmt ".ToCharArray());
            w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(16000); w.Write((short)2); w.Write((short)16);
            w.Write("data".ToCharArray()); w.Write(samples * 2); w.Write(new byte[samples * 2]);
        }
    }
}
