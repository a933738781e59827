using System;
using System.Collections.Generic;
using System.Text;

namespace TViewService
{
    /// <summary>
    /// Tokenize a stream of TViewTV2 data. Allows description of data as string or block of bytes.
    /// </summary>
    internal class TViewTV2Tokenizer
    {
        /// <summary>
        /// Lines and Stream stay null when no non-empty chunk was decoded or when tokenizing fails.
        /// </summary>
        public List<string> Lines;
        public string Stream;
        /// <summary>
        /// Concatenation of all chunk payloads in arrival order, without the chunk-size lines.
        /// </summary>
        public byte[] Block = new byte[0];

        /// <summary>
        /// Tokenizes a TV2 transmission
        /// </summary>
        private TViewTV2Tokenizer() { }

        /// <summary>
        /// Tokenizes a stream of data captured over one channel read cycle of the TV2
        /// </summary>
        /// <param name="byteStream"></param>
        public TViewTV2Tokenizer(byte[] byteStream)
        {
            try
            {
                int streamIndex = 0;    // Keep track of beginning of entry
                bool lastBlock = false;
                // Skips the response header up to the first blank line; if there is none, the
                // index runs off the array and the catch logs it.
                while (byteStream[streamIndex] != '\r' || byteStream[streamIndex + 1] != '\n' || byteStream[streamIndex + 2] != '\r' || byteStream[streamIndex + 3] != '\n')
                {// Overhead at beginning of stream
                    streamIndex++;
                }

                streamIndex += 4;// Jump over header

                string localStream = null;

                // Each pass reads one chunk: optional CRLFs, a hex size line, then that many
                // payload bytes. A zero size ends the loop.
                while (!lastBlock && streamIndex + 2 <= byteStream.Length) // Not done yet
                {
                    while (streamIndex + 2 <= byteStream.Length && byteStream[streamIndex] == '\r' && byteStream[streamIndex + 1] == '\n')// Next resp on new line
                        streamIndex += 2;

                    // Decode the chunk length
                    int chunkSize = 0;
                    while (streamIndex + 1 <= byteStream.Length && byteStream[streamIndex] != '\r' && byteStream[streamIndex + 1] != '\n')
                    {
                        // Only lowercase hex digits are accepted; e.g. "1a" gives 1*16 + 10 = 26
                        // bytes. Any other character throws with the whole response in the
                        // message.
                        chunkSize *= 16;// Hex character
                        if (byteStream[streamIndex] >= '0' && byteStream[streamIndex] <= '9')
                            chunkSize += byteStream[streamIndex] - '0';
                        else if (byteStream[streamIndex] >= 'a' && byteStream[streamIndex] <= 'f')
                            chunkSize += byteStream[streamIndex] - 'a' + 10;
                        else
                        {
                            var stream = Encoding.UTF8.GetString(byteStream, 0, byteStream.Length);
                            throw new Exception(String.Format("Format error expected token length at {0} in {1}", streamIndex, stream));
                        }
                        ++streamIndex;// Skip over the half byte
                    }
                    streamIndex += 2; // Jump over end of length byte

                    // Handle the chunk
                    if (chunkSize == 0)
                    {// Last chunk
                        lastBlock = true;
                    }
                    else
                    { // Decode and copy bytes as string for tokenizing
                        Byte[] block = new Byte[chunkSize];
                        // A size larger than the bytes left throws ArgumentException here, which
                        // is caught and logged, leaving Lines unset.
                        Array.Copy(byteStream, streamIndex, block, 0, chunkSize);

                        // Add to free block of bytes - no longer locals
                        int blkSize = this.Block.Length;
                        Array.Resize(ref this.Block, blkSize + chunkSize);
                        Array.Copy(block, 0, this.Block, blkSize, chunkSize);

                        // Update string
                        localStream = localStream + Encoding.UTF8.GetString(block, 0, chunkSize);
                        streamIndex += chunkSize;
                    }
                }

                if (localStream != null)
                {
                    // CRLF is normalised to LF before splitting; empty lines from blank lines or
                    // doubled separators are then dropped.
                    localStream = localStream.Replace("\r\n", "\n");
                    Lines = new List<string>(localStream.Split("\n".ToCharArray()));

                    Lines.RemoveAll(s => s == "");

                    // Stream joins the lines with no separator, so line breaks are not kept in it.
                    Stream = string.Join("", Lines);
                }

            }
            catch (Exception e)
            {
                // Errors are logged, not rethrown; callers must check Lines for null.
                LogService.Instance.LogEvent(0, "Interior tokenizer error {0}" + e.ToString(), Lines);
            }
        }
    }
}
