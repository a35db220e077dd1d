// Stand-in for the Unity engine: audio clips read from WAV files and audio sources that play them on game time.
using System;

namespace UnityEngine
{
	public enum FFTWindow
	{
		Rectangular = 0,
		Triangle = 1,
		Hamming = 2,
		Hanning = 3,
		Blackman = 4,
		BlackmanHarris = 5
	}

	public sealed class AudioClip : Object
	{
		private byte[] data;
		private int dataOffset;
		private int dataSize;
		private int bitsPerSample;
		private bool isFloat;
		private float[] samples;

		private AudioClip()
		{
		}

		public float length
		{
			get { return frequency > 0 && channels > 0 ? (float)sampleCount / frequency : 0f; }
		}

		private int channels;

		internal int frequency;

		private int sampleCount
		{
			get { return bitsPerSample > 0 && channels > 0 ? dataSize / (channels * (bitsPerSample / 8)) : 0; }
		}

		internal static AudioClip FromWav(string name, byte[] bytes)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.data = bytes;
			if (bytes.Length < 12 || ReadTag(bytes, 0) != "RIFF" || ReadTag(bytes, 8) != "WAVE")
			{
				return clip;
			}
			int p = 12;
			while (p + 8 <= bytes.Length)
			{
				string tag = ReadTag(bytes, p);
				int size = BitConverter.ToInt32(bytes, p + 4);
				if (tag == "fmt " && p + 24 <= bytes.Length)
				{
					int format = BitConverter.ToUInt16(bytes, p + 8);
					clip.channels = BitConverter.ToUInt16(bytes, p + 10);
					clip.frequency = BitConverter.ToInt32(bytes, p + 12);
					clip.bitsPerSample = BitConverter.ToUInt16(bytes, p + 22);
					clip.isFloat = format == 3;
				}
				else if (tag == "data")
				{
					clip.dataOffset = p + 8;
					clip.dataSize = Math.Min(size, bytes.Length - clip.dataOffset);
					break;
				}
				p += 8 + size + (size & 1);
			}
			return clip;
		}

		private static string ReadTag(byte[] bytes, int offset)
		{
			return System.Text.Encoding.ASCII.GetString(bytes, offset, 4);
		}

		internal float Sample(int frame, int channel)
		{
			if (samples == null)
			{
				int count = sampleCount * channels;
				int bytesPer = bitsPerSample / 8;
				samples = new float[count];
				for (int i = 0; i < count; i++)
				{
					int o = dataOffset + i * bytesPer;
					switch (bitsPerSample)
					{
						case 8:
							samples[i] = (data[o] - 128) / 128f;
							break;
						case 16:
							samples[i] = BitConverter.ToInt16(data, o) / 32768f;
							break;
						case 24:
							samples[i] = ((data[o + 2] << 24) | (data[o + 1] << 16) | (data[o] << 8)) / 2147483648f;
							break;
						case 32:
							samples[i] = isFloat ? BitConverter.ToSingle(data, o) : BitConverter.ToInt32(data, o) / 2147483648f;
							break;
					}
				}
			}
			if (frame < 0 || frame >= sampleCount || channels == 0)
			{
				return 0f;
			}
			return samples[frame * channels + Math.Min(channel, channels - 1)];
		}
	}

	public class AudioSource : Behaviour
	{
		private AudioClip currentClip;
		private bool playing;
		private bool paused;
		private float startTime;
		private float pausedPosition;

		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public float minDistance = 1f;
		public float panLevel = 1f;

		public AudioClip clip
		{
			get { return currentClip; }
			set
			{
				currentClip = value;
				playing = false;
				paused = false;
			}
		}

		private float Position
		{
			get
			{
				if (paused)
				{
					return pausedPosition;
				}
				if (!playing)
				{
					return 0f;
				}
				float position = (Time.time - startTime) * Math.Abs(pitch);
				if (loop && currentClip != null && currentClip.length > 0f)
				{
					position %= currentClip.length;
				}
				return position;
			}
		}

		public bool isPlaying
		{
			get
			{
				if (!playing || currentClip == null)
				{
					return false;
				}
				if (loop)
				{
					return true;
				}
				if (Position >= currentClip.length)
				{
					playing = false;
					return false;
				}
				return true;
			}
		}

		public void Play()
		{
			if (currentClip == null)
			{
				return;
			}
			float from = paused ? pausedPosition : 0f;
			startTime = Time.time - (pitch != 0f ? from / Math.Abs(pitch) : 0f);
			playing = true;
			paused = false;
		}

		public void Pause()
		{
			if (isPlaying)
			{
				pausedPosition = Position;
				paused = true;
				playing = false;
			}
		}

		public void Stop()
		{
			playing = false;
			paused = false;
		}

		/// <summary>
		/// Any array length is accepted here, and the spectrum is a plain discrete Fourier
		/// transform of the clip's own samples around the play position, scaled by volume. Unity
		/// requires a power-of-two length from 64 to 8192 and analyses the sound the source is
		/// playing.
		/// </summary>
		public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
		{
			Array.Clear(samples, 0, samples.Length);
			if (!isPlaying || samples.Length == 0)
			{
				return;
			}
			int n = samples.Length * 2;
			int first = (int)(Position * currentClip.frequency) - n / 2;
			float[] input = new float[n];
			for (int i = 0; i < n; i++)
			{
				input[i] = currentClip.Sample(first + i, channel) * volume * Window(window, i, n);
			}
			for (int k = 0; k < samples.Length; k++)
			{
				double re = 0.0;
				double im = 0.0;
				for (int i = 0; i < n; i++)
				{
					double angle = -2.0 * Math.PI * k * i / n;
					re += input[i] * Math.Cos(angle);
					im += input[i] * Math.Sin(angle);
				}
				samples[k] = (float)(Math.Sqrt(re * re + im * im) / samples.Length);
			}
		}

		private static float Window(FFTWindow window, int i, int n)
		{
			double x = 2.0 * Math.PI * i / (n - 1);
			switch (window)
			{
				case FFTWindow.Triangle:
					return (float)(1.0 - Math.Abs((i - (n - 1) / 2.0) / ((n - 1) / 2.0)));
				case FFTWindow.Hamming:
					return (float)(0.54 - 0.46 * Math.Cos(x));
				case FFTWindow.Hanning:
					return (float)(0.5 - 0.5 * Math.Cos(x));
				case FFTWindow.Blackman:
					return (float)(0.42 - 0.5 * Math.Cos(x) + 0.08 * Math.Cos(2 * x));
				case FFTWindow.BlackmanHarris:
					return (float)(0.35875 - 0.48829 * Math.Cos(x) + 0.14128 * Math.Cos(2 * x) - 0.01168 * Math.Cos(3 * x));
				default:
					return 1f;
			}
		}
	}
}
