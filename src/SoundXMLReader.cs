/*
 * Reads a fixed XML sound track file and registers its entries with the application's sound
 * engine, background music first and effects second. The reader only moves forward, so the
 * Backgrounds section must come before Effects. Each section needs at least one Music element,
 * because the do-while reads the current element before looking for siblings.
 */
using System;
using System.Xml;
using System.Globalization;

namespace HillsOfGloryPSM
{
    public class SoundXMLReader
    {
        public SoundXMLReader()
        {
           
        }

        public bool LoadSounds()
        {
            XmlTextReader textReader = new XmlTextReader("/Application/Source/Others/SoundTrack.xml");
            if (textReader == null)
                return false;
            textReader.XmlResolver = null;
            textReader.ReadToFollowing("SoundTrack");

            textReader.ReadToDescendant("Backgrounds");
            textReader.ReadToDescendant("Music");
            do
            {
                String sName = textReader.GetAttribute("name");
                String sPath = textReader.GetAttribute("path");
                String sVolume = textReader.GetAttribute("volume");
                String sPause = textReader.GetAttribute("pause");
                // Volume and pause are parsed with the invariant culture, so "0.5" reads the same
                // under any locale.
                AppMain.application.GetSoundEngine().AddMusic(sName, sPath, float.Parse(sVolume, CultureInfo.InvariantCulture),float.Parse(sPause, CultureInfo.InvariantCulture));
            } while (textReader.ReadToNextSibling("Music"));

            textReader.ReadToFollowing("Effects");

            textReader.ReadToDescendant("Music");
            do
            {
                String sName = textReader.GetAttribute("name");
                String sPath = textReader.GetAttribute("path");
                String sVolume = textReader.GetAttribute("volume");
                String sNb = textReader.GetAttribute("nb");
                int nb;
                // A missing nb attribute means one instance.
                if (sNb == null)
                {
                    nb = 1;
                }
                else
                {
                    nb = int.Parse(sNb);
                }
                AppMain.application.GetSoundEngine().AddSound(sName, sPath, float.Parse(sVolume, CultureInfo.InvariantCulture), nb);
            } while (textReader.ReadToNextSibling("Music"));

            textReader.Close();

            return true;
        }
    }
}
