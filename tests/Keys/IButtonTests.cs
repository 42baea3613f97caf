/*
 * Drives MelbeTia's button wrappers against buttons that IButtonReader places on reader port 1.
 * SglBtnWrapper writes, reads, pages and deletes files on a formatted Ds1994 image, counts days to
 * its clock alarm and refuses initialisation without the right code. MultiBtnWrapper searches
 * several attached buttons by family and by serial. Every test first attaches its own buttons,
 * which removes whatever an earlier test left, and closes what it opened at the end.
 */
using System;
using System.Linq;
using System.Text;
using MelbeTia;
using Xunit;

namespace Security.Tests.Keys
{
    public class IButtonTests
    {
        private static readonly byte[] Version = { 0x00, 0x00, 0x00, 0x00, 0x01, 0x00 };
        private static readonly byte[] Community = { 0x01, 0x00 };

        /// <summary>
        /// The first byte of each ROM is its family; FindFirstBtn(0x0C) below picks Ds1996 by it.
        /// </summary>
        private static readonly byte[] Ds1994 = { 0x04, 0x11, 0x22, 0x33, 0x44, 0x55, 0x66 };
        private static readonly byte[] Ds1996 = { 0x0C, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06 };
        private static readonly byte[] Ds1963 = { 0x18, 0x0A, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F };

        /// <summary>Puts the DS1994 on the reader, formatted before (with the given memory image), and opens it as
        /// a non-company button.</summary>
        private static SglBtnWrapper FormattedButton(byte[] image = null)
        {
            // The default image is 32 bytes with page 0 formatted; the expiry test passes a larger
            // image.
            IButtonReader.Attach(Ds1994, image ?? IButtonReader.Formatted());
            var button = new SglBtnWrapper();
            button.OpenNonTorlalioBtn(0);
            return button;
        }

        [Fact]
        public void InitialisationIsRefusedWithoutTheAuthorisationCode()
        {
            SglBtnWrapper button = FormattedButton();
            byte[] data = { 1, 2, 3 };
            // A file written before the refused call shows that the refusal leaves the button's
            // files untouched.
            button.WriteFile("AB.1", (short)data.Length, data);

            var refused = Assert.Throws<Exception>(() =>
                button.InitButton(Version, Community, "user", "", "wrong code", 30, 'D', 'R', false));

            Assert.Equal("Not authorized.", refused.Message);
            Assert.True(button.DoesFileExist("AB.1"));
            button.CloseButton();
        }

        [Fact]
        public void KeyFilesWrittenToAButtonAreReadBack()
        {
            SglBtnWrapper button = FormattedButton();
            byte[] keys = Encoding.ASCII.GetBytes("418 0 FULL\n950 1 PROGRAM-ONLY WITH A LONG ACCESS NAME\n");
            byte[] small = { 1, 2, 3 };

            button.WriteFile("SKEY.0", (short)keys.Length, keys);
            button.WriteFile("AB.1", (short)small.Length, small);

            short size = 0;
            byte[] read;
            // ReadFile sets size by reference and hands back exactly the bytes that were written.
            button.ReadFile("SKEY.0", ref size, out read);
            Assert.Equal(keys, read);

            // the same file through 037's own page reading
            short pageSize = 0, startPage = 0;
            button.ReadFileAtPage("SKEY.0", ref pageSize, ref startPage, out read);
            Assert.Equal(keys, read);
            // Page 0 holds the directory, so the file's data starts on a later page.
            Assert.True(startPage > 0);

            button.ReadFile("AB.1", ref size, out read);
            Assert.Equal(small, read);

            // Deleting one file leaves the other in place.
            button.DeleteFile("AB.1");
            Assert.False(button.DoesFileExist("AB.1"));
            Assert.True(button.DoesFileExist("SKEY.0"));
            button.CloseButton();
        }

        [Fact]
        public void PagesWrittenByTheWrapperAreReadAsAFile()
        {
            SglBtnWrapper button = FormattedButton();
            byte[] data = Encoding.ASCII.GetBytes("written page by page through the scratchpad");

            // Returns true once written, after which ReadFile sees an ordinary file.
            Assert.True(button.WriteFileAtPage("PAGE.2", data.Length, 3, data));

            short size = 0;
            byte[] read;
            button.ReadFile("PAGE.2", ref size, out read);
            Assert.Equal(data, read);
            button.CloseButton();
        }

        [Fact]
        public void ButtonsAreFoundByFamilyAndBySerial()
        {
            IButtonReader.Attach(Ds1994, Ds1963, Ds1996);
            var reader = new MultiBtnWrapper();
            reader.CreateButton();

            Assert.True(reader.FindFirstBtn(0x0C));
            byte[] found = reader.GetROMSerialNum();
            Assert.Equal(Ds1996, found.Take(7).ToArray());
            // The string lists the bytes last to first in lowercase hex: 0C 01 02 03 04 05 06
            // reads as 0605040302010c, and EndsWith allows anything before it.
            Assert.EndsWith("0605040302010c", reader.GetROMSerialNumString());

            byte[] ds1963 = null;
            // FindNextBtn continues the search after the first hit until it returns false; the
            // button with family 0x18 is kept.
            while (reader.FindNextBtn())
            {
                if (reader.GetROMSerialNum()[0] == 0x18)
                    ds1963 = reader.GetROMSerialNum();
            }
            Assert.NotNull(ds1963);

            Assert.True(reader.FindBtn(ds1963));
            Assert.Equal(ds1963, reader.GetROMSerialNum());

            byte[] absent = (byte[])ds1963.Clone();
            // Flipping byte 3 gives a serial that is not attached, so FindBtn fails.
            absent[3] ^= 0xFF;
            Assert.False(reader.FindBtn(absent));
            reader.CloseButton();
        }

        [Fact]
        public void AButtonOfAnotherFamilyLeavesNoSessionOpen()
        {
            // more refused opens than the reader's 64 sessions
            IButtonReader.Attach(Ds1963);
            for (int i = 0; i < 64; i++)
            {
                var refused = Assert.Throws<Exception>(() => new SglBtnWrapper().OpenNonTorlalioBtn(0));
                Assert.Contains("[D10]", refused.Message);
            }

            // This open after the 64 refusals must succeed, which it can do only if no refused
            // open held on to a session.
            SglBtnWrapper button = FormattedButton();
            // The freshly attached image has no AB.1, so no file carries over from earlier tests.
            Assert.False(button.DoesFileExist("AB.1"));
            button.CloseButton();
        }

        [Fact]
        public void DaysLeftAreCountedToTheExpiryAlarm()
        {
            // a clock alarm 45 days after midnight tonight (the clock counter starts at 0)
            byte[] image = IButtonReader.Formatted(0x280);
            // Seconds until midnight plus 45 days. At 18:00, TimeOfDay is 64800 s, so alarm =
            // 3888000 + 86400 - 64800 = 3909600.
            int alarm = 45 * 86400 + 86400 - (int)DateTime.Now.TimeOfDay.TotalSeconds;
            // The image is 0x280 bytes, so the 4 bytes at ClockAlarm fit. BitConverter writes them
            // low byte first on little-endian machines.
            BitConverter.GetBytes(alarm).CopyTo(image, IButtonReader.ClockAlarm);
            SglBtnWrapper button = FormattedButton(image);

            short daysLeft = 0;
            // daysLeft is filled by reference and must come out as 45.
            button.GetNumDaysLeft(ref daysLeft);

            Assert.Equal(45, daysLeft);
            button.CloseButton();
        }
    }
}
