/// <summary>
/// Holds music and sound-effect volumes, their mute flags and the third-person camera toggle, and
/// saves and loads them under fixed "GameDataSettings." keys. Volumes start at 1 and all flags
/// start false. Load hands each read the current value, so settings changed before loading are what
/// get passed for every key.
/// </summary>
public class GameDataSettings {
    private bool m_isMusicMuted = false;
    private bool m_isSfxMuted = false;
    private bool m_isTPSCameraMode = false;

    private float m_musicVolume = 1f;
    private float m_sfxVolume = 1f;

    public GameDataSettings() {
    }

    public void Save( SGSaveFile saveFile ) {
        saveFile.Write("GameDataSettings.MusicVolume", m_musicVolume);
        saveFile.Write("GameDataSettings.SfxVolume", m_sfxVolume);

        saveFile.Write("GameDataSettings.IsMusicMuted", m_isMusicMuted);
        saveFile.Write("GameDataSettings.IsSfxMuted", m_isSfxMuted);
        // The camera flag is stored under TPSMode rather than its property name. Load uses the
        // same key, and the two must stay identical.
        saveFile.Write("GameDataSettings.TPSMode", m_isTPSCameraMode);
    }

    public void Load( SGSaveFile saveFile ) {
        m_musicVolume = saveFile.Read("GameDataSettings.MusicVolume", m_musicVolume);
        m_sfxVolume = saveFile.Read("GameDataSettings.SfxVolume", m_sfxVolume);

        m_isMusicMuted = saveFile.Read("GameDataSettings.IsMusicMuted", m_isMusicMuted);
        m_isSfxMuted = saveFile.Read("GameDataSettings.IsSfxMuted", m_isSfxMuted);
        m_isTPSCameraMode = saveFile.Read("GameDataSettings.TPSMode", m_isTPSCameraMode);
    }

    /// <summary>
    /// The setter stores any float as given, without clamping or checking it against the mute flag.
    /// </summary>
    public float MusicVolume {
        get {
            return m_musicVolume;
        }

        set {
            m_musicVolume = value;
        }
    }

    public float SFXVolume {
        get {
            return m_sfxVolume;
        }

        set {
            m_sfxVolume = value;
        }
    }

    public bool IsMusicMuted {
        get {
            return m_isMusicMuted;
        }

        set {
            m_isMusicMuted = value;
        }
    }

    public bool IsSfxMuted {
        get {
            return m_isSfxMuted;
        }

        set {
            m_isSfxMuted = value;
        }
    }

    public bool IsTPSCameraMode {
        get {
            return m_isTPSCameraMode;
        }

        set {
            m_isTPSCameraMode = value;
        }
    }
}
