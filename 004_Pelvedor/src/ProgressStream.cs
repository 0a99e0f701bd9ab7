/*
 * Passes reads through to an inner stream, copies each chunk read to an optional echo stream and
 * reports the chunk's size to OnBytesMoved with reading set to true. The progress and close
 * events, the expected read/write setters, the constructor, Write, Flush, SetLength and Close all
 * have empty bodies here. It cannot seek: Seek and the Position getter throw
 * NotSupportedException, and Length reports 0.
 */
using System;
using System.IO;
using foun=Foundation;
using System.Runtime.CompilerServices;

/// <summary>
/// Handler for progress given as a whole-number percentage.
/// </summary>
delegate void TransferProgressDelegate (int percentage);

internal class ProgressStream: Stream
{
	private Stream baseStream;
	private Stream echo;
	
	private long firstRead;
	private long totalRead;
	
	private long firstWrite;
	private long totalWrite;
	
	private long last;
	
	private bool wasReading;
	private bool closed;
	
	protected Stream BaseStream
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
		}
	}
	
	internal int ExpectedRead {
		[MethodImpl(MethodImplOptions.NoInlining)]
		set {
		}
	}
	
	internal int ExpectedWrite
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
		}
	}
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal ProgressStream(Stream baseStream, Stream echoStream = null)
	{
	}
	
	public event TransferProgressDelegate TransferProgress
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		add
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		remove
		{
		}
	}
	
	public event EventHandler StreamClosed
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		add
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		remove
		{
		}
	}
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	protected virtual void OnBytesMoved (int amount, bool reading)
	{
	}
	
	/// <summary>
	/// CanRead, CanWrite and CanSeek return fixed values whatever the inner stream supports.
	/// </summary>
	public override bool CanRead {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get { return true;}
	}

	public override bool CanSeek {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get { return false; }
	}

	public override bool CanWrite {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get{ return true; }
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void Flush ()
	{
	}

	/// <summary>
	/// Always 0, regardless of how much the inner stream holds.
	/// </summary>
	public override long Length {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get{ return 0; }
	}
	
	/// <summary>
	/// Position can't be read and setting it does nothing; as CanSeek is false, callers should not rely on positioning.
	/// </summary>
	public override long Position {
		get { throw new NotSupportedException (); }
		[MethodImpl(MethodImplOptions.NoInlining)]
		set {}
	}

	int expectedRead;
	int expectedWrite;
	TransferProgressDelegate transferProgress;
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void SetLength (long value)
	{
	}

	public override int Read (byte[] buffer, int offset, int count)
	{
		var read = baseStream.Read (buffer, offset, count);
		// Echoes read bytes rather than count, so a short read copies only what arrived, and a
		// zero read at end of stream copies nothing while still calling OnBytesMoved with 0.
		if (echo != null)
			echo.Write (buffer, offset, read);
		OnBytesMoved (read, true);
		return read;
	}

	public override long Seek (long offset, SeekOrigin origin)
	{
		throw new NotSupportedException ();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void Write (byte[] buffer, int offset, int count)
	{
	}
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void Close ()
	{
	}
}
