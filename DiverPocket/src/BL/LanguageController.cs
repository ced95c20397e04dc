/*
 * Loads the available languages from DataDB into an inner collection indexed by id, name and
 * extension, and reads or updates the current language id stored in the database.
 * LanguageController is a lazily created single instance that forwards to that collection.
 * LoadLanguageList has to run before GetCurrentLanguage, GetLanguage or GetAllLanguages find
 * anything, because the lookups start empty. Database errors are rethrown as DataBLException
 * tagged with the method name, and GetAllLanguages returns copies so callers cannot change the
 * cached Language objects.
 */
namespace DiverPocket.BL {
  using System;
  using System.Collections.Generic;
  using Telnetia.Exceptions.BL;
  using Telnetia.Exceptions.DB;
  using Telnetia.DiverPocket.DB;
  using System.Data;

  public class Language {
    private const int INVALID_LANGUAGE_ID = -1;

    public Language(int id, string name, string extension) {
      m_id = id;
      m_name = name;
      m_extension = extension;
    }

    private int m_id;

    public int Id {
      get { return m_id; }
      set { m_id = value; }
    }

    private string m_name;

    public string Name {
      get { return m_name; }
      set { m_name = value; }
    }

    private string m_extension;

    public string Extension {
      get { return m_extension; }
      set { m_extension = value; }
    }
  }

  public class LanguageController {
    /// <summary>
    /// Keeps three dictionaries over the same Language objects so a language can be found by id,
    /// name or extension.
    /// </summary>
    class LanguageCollection {
      private DataDB m_db;
      private Dictionary<int, Language> m_languagesByID;
      private Dictionary<string, Language> m_languagesByName;
      private Dictionary<string, Language> m_languagesByExtension;

      /// <summary>
      /// The catch blocks translate failures from obtaining the DataDB instance: a missing native
      /// library gets the application's SQL CE message, other database errors a context string.
      /// </summary>
      public LanguageCollection() {
        try {
          m_db = DataDB.GetInstance();
          m_languagesByID = new Dictionary<int, Language>();
          m_languagesByName = new Dictionary<string, Language>();
          m_languagesByExtension = new Dictionary<string, Language>();
        }
        catch (DllNotFoundException ex) {
          throw new DataBLException(AppStrings.AppMsgWithoutSQLCE, ex.Message);
        }
        catch (DataDBException ex) {
          throw new DataBLException("ApplicationController.ApplicationController()", ex.Message);
        }
      }


      public void LoadLanguageList() {
        try {
          DataTable dtLanguageList = new DataTable();
          m_db.GetLanguageList(dtLanguageList);
          // The lookups are cleared only after the query succeeds, so a failing query leaves the
          // previous lists in place.
          m_languagesByID.Clear();
          m_languagesByName.Clear();
          m_languagesByExtension.Clear();

          foreach (DataRow dr in dtLanguageList.Rows) {
            // These casts expect non-null values of exactly these types; a DBNull or another type
            // throws InvalidCastException, which the general catch rethrows.
            int id = (int)dr["language_id"];
            string name = (string)dr["name"];
            string ext = (string)dr["extension"];

            Language language = new Language(id, name, ext);

            // Rows with extension "es" are left out of all three lookups while field work plan
            // support is on.
            bool hideLanguage = (ext == "es") && ApplicationController.IsSupportFieldWorkPlan;

            if (!hideLanguage) {
              // Add throws on a duplicate id, name or extension; entries added before the throw
              // stay, so the three lookups can end up out of step with each other.
              m_languagesByID.Add(id, language);
              m_languagesByName.Add(name, language);
              m_languagesByExtension.Add(ext, language);
            }
          }
        }

        catch (DataDBException ex) {
          throw new DataBLException("LanguageCollection.LoadLanguageList()", ex.Message);
        }
        catch (Exception ex) {
          throw ex;
        }
      }

      public bool UpdateCurrentLanguage(int language_id) {
        try {
          return m_db.UpdateCurrentLanguage(language_id);
        }
        catch (DataDBException ex) {
          throw new DataBLException("LanguageCollection.UpdateCurrentLanguage()", ex.Message);
        }
        catch (Exception ex) {
          throw ex;
        }
      }

      public Language GetCurrentLanguage() {
        try {
          int currentLanguageId = m_db.GetCurrentLanguage();

          // -1 from the database means no current language and is returned as null; a stored id
          // that was hidden or never loaded throws KeyNotFoundException from the lookup below.
          if (currentLanguageId == -1) {
            return null;
          }
          else {
            return m_languagesByID[currentLanguageId];
          }
        }
        catch (DataDBException ex) {
          throw new DataBLException("LanguageCollection.GetCurrentLanguage()", ex.Message);
        }
        catch (Exception ex) {
          throw ex;
        }
      }

      public Language GetLanguage(string name) {
        // Exact, case-sensitive lookup; an unknown name throws KeyNotFoundException.
        return m_languagesByName[name];
      }

      /// <summary>
      /// Yields languages in the id dictionary's enumeration order, not sorted.
      /// </summary>
      public IEnumerator<Language> GetEnumerator() {
        foreach (Language language in m_languagesByID.Values) {
          yield return language;
        }
      }

      public int Count {
        get { return m_languagesByID.Count; }
      }
    }

    private static LanguageController m_languageController;

    public static LanguageController GetInstance() {
      if (m_languageController == null) {
        m_languageController = new LanguageController();
      }

      return m_languageController;
    }

    private LanguageCollection m_languageCollection;
    /// <summary>
    /// Building the collection only obtains the DataDB instance; no languages are loaded yet.
    /// </summary>
    protected LanguageController() {
      m_languageCollection = new LanguageCollection();
    }

    public void LoadLanguageList() {
      try {
        m_languageCollection.LoadLanguageList();
      }
      catch (DataBLException ex) {
        throw ex;
      }
      catch (Exception ex) {
        throw ex;
      }
    }

    public Language GetCurrentLanguage() {
      try {
        return m_languageCollection.GetCurrentLanguage();
      }
      catch (DataBLException ex) {
        throw ex;
      }
      catch (Exception ex) {
        throw ex;
      }
    }

    public bool UpdateCurrentLanguage(int language_id) {
      try {
        return m_languageCollection.UpdateCurrentLanguage(language_id);
      }
      catch (DataBLException ex) {
        throw ex;
      }
      catch (Exception ex) {
        throw ex;
      }
    }

    public Language GetLanguage(string name) {
      return m_languageCollection.GetLanguage(name);
    }

    /// <summary>
    /// The array is sized from Count and filled with new Language copies, so edits to the returned
    /// objects never reach the cached ones.
    /// </summary>
    public Language[] GetAllLanguages {
      get {
        Language[] languages = new Language[m_languageCollection.Count];
        int idx = 0;
        foreach (Language lang in m_languageCollection) {
          languages[idx++] = new Language(lang.Id, lang.Name, lang.Extension);
        }
        return languages;
      }
    }
  }
}
