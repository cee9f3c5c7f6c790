/*
 * Supplies every user-facing string of the application in six languages and decides which language
 * is shown. Init fixes the active language once, from a saved code or from the Windows display
 * language, and stores it in Lang. T looks a key up in the string table S and takes the entry
 * whose position matches that language's row in Languages, filling in placeholders when arguments
 * are given. ApplyToResources copies the whole table, in the active language, into a WPF resource
 * dictionary under "T_"-prefixed keys so window markup can reference the strings. Lang and the
 * merged dictionary are static state shared by every caller; until Init runs, Lang stays German
 * and this class has merged no dictionary.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;

namespace QuaviTec
{
    // Internationalization: six built-in languages with automatic detection of the
    // Windows display language and a neutral English fallback for everything else.
    internal static class I18n
    {
        /// <summary>
        /// Ordered table of the supported languages as {code, display name} pairs. The row position
        /// matters: Index returns it and T uses it directly as the subscript into every string
        /// array in S. Row 0 must therefore line up with the first, German, entry of each array,
        /// row 1 with English, and so on down to row 5 and Turkish. Adding, removing or reordering
        /// a row means changing every array in S the same way. A row whose position is beyond an
        /// array's length would make T throw for that key. NameOf reads the display names from the
        /// second column.
        /// </summary>
        public static readonly string[][] Languages =
        {
            new[] { "de", "Deutsch"   },
            new[] { "en", "English"   },
            new[] { "it", "Italiano"  },
            new[] { "es", "Español"   },
            new[] { "fr", "Français"  },
            new[] { "tr", "Türkçe"    },
        };

        /// <summary>
        /// Two-letter code of the active language. Only Init writes it. After Init it is always a
        /// code present in Languages, because Init replaces an unlisted code with "en". Before Init
        /// it is "de", so any T call made earlier returns German text and reads column 0 of each
        /// array. Callers can read it but cannot assign it, so switching language means calling
        /// Init again.
        /// </summary>
        public static string Lang { get; private set; } = "de";
        /// <summary>
        /// The dictionary this class last merged into the application resources. It is kept so the
        /// next ApplyToResources can remove exactly that instance before adding its replacement. It
        /// is null until the first ApplyToResources that finds an Application, which is why the
        /// removal checks for null.
        /// </summary>
        private static ResourceDictionary _dict;

        /// <summary>
        /// Maps the Windows UI language to a supported code. It compares the culture's two-letter
        /// ISO name with each code in Languages and returns the match, or "en" when nothing
        /// matches. For example, a UI culture of fr-CA gives "fr", which is listed, so "fr" is
        /// returned. A UI culture of pt-BR gives "pt", which is not listed, so the result is "en".
        /// The result is therefore always one of the six codes, and Init never has to correct it.
        /// </summary>
        public static string Detect()
        {
            // Only the language part of the culture is used and the region is dropped, so de-CH
            // and de-AT both become "de" and share the German column. Lowercasing with the
            // invariant culture keeps the case-sensitive == comparisons below from failing on
            // casing. It also avoids culture-specific casing rules such as the Turkish dotted and
            // dotless I, which would otherwise depend on the very culture being inspected.
            var iso = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.ToLowerInvariant();
            // Linear scan over the six rows. Codes in Languages are distinct, so the first match
            // is the only match and the row order does not change the result here.
            foreach (var l in Languages)
                if (l[0] == iso) return iso;
            // Also reached for the invariant culture, whose two-letter name is "iv", and for any
            // culture whose ISO name is not one of the six codes.
            return "en"; // neutral fallback for any other display language
        }

        /// <summary>
        /// Sets the active language and publishes the strings to the window resources. A null or
        /// empty saved code counts as no stored preference, so the Windows language is detected
        /// instead; any other value is taken as given and then validated. Examples: Init(null) on
        /// Italian Windows gives "it"; Init("es") gives "es" whatever Windows uses; Init("pt") and
        /// Init("ES") both fail the lookup and end as "en". Calling Init again with another code
        /// switches the language and rebuilds the resource dictionary, because Lang has no other
        /// setter.
        /// </summary>
        public static void Init(string saved)
        {
            // Detect always returns a listed code, so the check on the next line can only change a
            // saved value that was passed in.
            Lang = string.IsNullOrEmpty(saved) ? Detect() : saved;
            // Index uses case-sensitive ordinal equality. A saved value that differs only in case,
            // carries surrounding whitespace, or names an unsupported language is not found and
            // becomes English. After this line Lang always has a row in Languages, so T's clamp to
            // column 0 is not needed for a language chosen here.
            if (Index(Lang) < 0) Lang = "en";
            // Runs only after Lang is final, so the dictionary is built in the chosen language. If
            // no WPF Application exists yet, this call does nothing and Lang is still set.
            ApplyToResources();
        }

        /// <summary>
        /// Returns a language's display name as that language names itself, for example "Español"
        /// for "es" and "Türkçe" for "tr". The result does not depend on the active language. An
        /// unlisted code is returned unchanged, so NameOf("pt") is "pt". A null code matches no row
        /// and comes back as null.
        /// </summary>
        public static string NameOf(string code)
        {
            // Same case-sensitive comparison as Index, so "EN" is not matched and would be echoed
            // back as "EN".
            foreach (var l in Languages)
                if (l[0] == code) return l[1];
            // The code itself is the fallback, so the caller gets back exactly what it passed in
            // when there is no row for it.
            return code;
        }

        /// <summary>
        /// Position of a code in Languages, or -1 if it is absent. Init uses the -1 to reject
        /// unsupported codes, and T uses the position as the subscript into each array of S. Both
        /// go through this one method, so the row order of Languages and the entry order of every
        /// array in S must stay in step.
        /// </summary>
        private static int Index(string code)
        {
            // A counted loop because the position itself is the result. For example, "es" is found
            // at i = 3, so T reads the fourth entry of each array, which is the Spanish one. "tr"
            // is found at i = 5, the last entry.
            for (int i = 0; i < Languages.Length; i++)
                if (Languages[i][0] == code) return i;
            // The -1 is never used as an array subscript: Init turns it into English, and T clamps
            // it with Math.Max.
            return -1;
        }

        /// <summary>
        /// Translates one key into the active language. It looks the key up in S, indexes the array
        /// by the active language's row, and returns the template unchanged when no arguments are
        /// passed; otherwise it formats the template with string.Format. Example with Lang = "en":
        /// T("summary", 3, 1, 0) reads column 1, "{0} high · {1} medium · {2} low", and returns "3
        /// high · 1 medium · 0 low". With Lang = "tr", T("footer_done", 12, 4) returns "Tarama
        /// tamamlandı — 4 saniyede 12 bulgu.", because the Turkish template puts {1} before {0}.
        /// </summary>
        public static string T(string key, params object[] args)
        {
            // Declared on its own line to receive the out argument of TryGetValue below.
            string[] arr;
            // An unknown key returns the key itself, so a missing or misspelled entry shows up on
            // screen as its raw key instead of throwing. Keys are matched by the dictionary's
            // default comparer, which is ordinal and case-sensitive, so "Close" does not find
            // "close".
            if (!S.TryGetValue(key, out arr)) return key;
            // Math.Max turns a -1 from Index into 0, the German column. Through Init, Lang is
            // always listed and its initial value is "de", so in practice the row of the active
            // language is used directly. The array must have an entry at every position Languages
            // can yield; otherwise this line throws IndexOutOfRangeException for that key.
            string val = arr[Math.Max(0, Index(Lang))];
            // With no arguments formatting is skipped, so a template keeps its "{0}" placeholders
            // as literal text and its braces are never parsed; ApplyToResources calls T this way.
            // With arguments, string.Format uses the current culture for numbers and dates and
            // ignores surplus arguments. It throws FormatException when the template refers to
            // more arguments than were passed, for example T("summary", 5) against its three
            // placeholders. Passing an explicit null for args also takes the unformatted path.
            return (args == null || args.Length == 0) ? val : string.Format(val, args);
        }

        // (Re)build the window-side strings as "T_<key>" dynamic resources.
        public static void ApplyToResources()
        {
            // Without a WPF Application there are no application resources to merge into, so the
            // method returns and _dict keeps its previous value. T and Lang work without
            // resources, so translations requested in code are unaffected.
            if (Application.Current == null) return;
            // A new dictionary is built on each call instead of editing the old one, so the old
            // and new strings are swapped by one remove and one add on the merged collection.
            var d = new ResourceDictionary();
            // Every key in S becomes a resource named "T_" plus the key, holding the unformatted
            // text in the active language. For example, "close" becomes "T_close" with the value
            // "Close" in English or "Kapat" in Turkish. Templates keep their placeholders, so
            // "T_results_count" holds "{0} findings" literally. Markup that uses these names as
            // dynamic resources picks up the new values once this dictionary replaces the previous
            // one.
            foreach (var kv in S) d["T_" + kv.Key] = T(kv.Key);
            // The application's merged dictionaries. Other dictionaries may already be in this
            // collection; the method only removes and adds its own.
            var merged = Application.Current.Resources.MergedDictionaries;
            // Removes only the instance this class added last. On the first call _dict is null and
            // nothing is removed. Without this step, each language switch would leave another full
            // copy of the strings in the merged collection.
            if (_dict != null) merged.Remove(_dict);
            // Added at the end of the collection. WPF resolves a key from the last merged
            // dictionary that contains it, so these strings take precedence over any same-named
            // key in an earlier merged dictionary.
            merged.Add(d);
            // Remembered so the next call can remove this exact instance; it is updated only after
            // the add has run.
            _dict = d;
        }

        // Arrays are { de, en, it, es, fr, tr }.
        private static readonly Dictionary<string, string[]> S = new Dictionary<string, string[]>
        {
            // ---- Window chrome / generic ----------------------------------
            ["app_error"]        = new[]{"Unerwarteter Fehler:\n\n{0}",
                                         "Unexpected error:\n\n{0}",
                                         "Errore imprevisto:\n\n{0}",
                                         "Error inesperado:\n\n{0}",
                                         "Erreur inattendue :\n\n{0}",
                                         "Beklenmeyen hata:\n\n{0}"},
            ["close"]            = new[]{"Schließen","Close","Chiudi","Cerrar","Fermer","Kapat"},
            ["cancel"]           = new[]{"Abbrechen","Cancel","Annulla","Cancelar","Annuler","İptal"},
            ["browser_failed"]   = new[]{"Konnte den Browser nicht öffnen:\n{0}",
                                         "Could not open the browser:\n{0}",
                                         "Impossibile aprire il browser:\n{0}",
                                         "No se pudo abrir el navegador:\n{0}",
                                         "Impossible d'ouvrir le navigateur :\n{0}",
                                         "Tarayıcı açılamadı:\n{0}"},
            ["elev_failed"]      = new[]{"Konnte nicht als Administrator neu starten:\n\n{0}",
                                         "Could not restart as administrator:\n\n{0}",
                                         "Impossibile riavviare come amministratore:\n\n{0}",
                                         "No se pudo reiniciar como administrador:\n\n{0}",
                                         "Impossible de redémarrer en tant qu'administrateur :\n\n{0}",
                                         "Yönetici olarak yeniden başlatılamadı:\n\n{0}"},
            ["badge_admin"]      = new[]{"ADMIN","ADMIN","ADMIN","ADMIN","ADMIN","YÖNETİCİ"},
            ["badge_user"]       = new[]{"STANDARD-USER","STANDARD USER","UTENTE STANDARD",
                                         "USUARIO ESTÁNDAR","UTILISATEUR STANDARD","STANDART KULLANICI"},
            ["btn_elevate"]      = new[]{"Als Administrator neu starten","Restart as administrator",
                                         "Riavvia come amministratore","Reiniciar como administrador",
                                         "Redémarrer en administrateur","Yönetici olarak yeniden başlat"},
            ["btn_defender"]     = new[]{"Defender-Scan ▾","Defender scan ▾","Scansione Defender ▾",
                                         "Análisis de Defender ▾","Analyse Defender ▾","Defender taraması ▾"},
            ["btn_settings"]     = new[]{"⚙  Einstellungen","⚙  Settings","⚙  Impostazioni","⚙  Ajustes",
                                         "⚙  Réglages","⚙  Ayarlar"},
            ["btn_support"]      = new[]{"♥  Unterstützen","♥  Support","♥  Sostieni","♥  Apoyar",
                                         "♥  Soutenir","♥  Destek ol"},
            ["support_tip"]      = new[]{"Auf Ko-fi unterstützen — vielen Dank!","Support on Ko-fi — thank you!",
                                         "Sostieni su Ko-fi — grazie!","Apoya en Ko-fi — ¡gracias!",
                                         "Soutenir sur Ko-fi — merci !","Ko-fi'de destek ol — teşekkürler!"},

            // ---- Intro ----------------------------------------------------
            ["intro_title"]      = new[]{"Power Eraser bereit","Power Eraser ready","Power Eraser pronto",
                                         "Power Eraser listo","Power Eraser prêt","Power Eraser hazır"},
            ["intro_text"]       = new[]{"Findet Browser-Scareware-Popups, gekaperte Startseiten, fragwürdige Autostart-Einträge, heimliche Fernwartungs-Tools, manipulierte Hosts-/DNS-Einstellungen, Adware-Programme und unsignierte EXEs in AppData. Der Scan ist nicht-invasiv — bereinigt wird nur, was Sie explizit auswählen.",
                                         "Finds browser scareware pop-ups, hijacked start pages, questionable autostart entries, hidden remote-access tools, tampered hosts/DNS settings, adware and unsigned EXEs in AppData. The scan is non-invasive — only what you explicitly select gets cleaned.",
                                         "Trova pop-up scareware nel browser, pagine iniziali dirottate, voci di avvio sospette, strumenti di accesso remoto nascosti, impostazioni hosts/DNS manipolate, adware ed EXE non firmati in AppData. La scansione non è invasiva — viene pulito solo ciò che selezioni esplicitamente.",
                                         "Encuentra ventanas de scareware en el navegador, páginas de inicio secuestradas, entradas de inicio dudosas, herramientas de acceso remoto ocultas, ajustes de hosts/DNS manipulados, adware y EXE sin firmar en AppData. El análisis no es invasivo — solo se limpia lo que selecciones expresamente.",
                                         "Détecte les pop-ups scareware du navigateur, les pages d'accueil détournées, les entrées de démarrage douteuses, les outils d'accès à distance cachés, les réglages hosts/DNS manipulés, les adwares et les EXE non signés dans AppData. L'analyse n'est pas invasive — seul ce que vous sélectionnez explicitement est nettoyé.",
                                         "Tarayıcıdaki korkutma amaçlı açılır pencereleri, ele geçirilmiş başlangıç sayfalarını, şüpheli otomatik başlatma girdilerini, gizli uzaktan erişim araçlarını, değiştirilmiş hosts/DNS ayarlarını, reklam yazılımlarını ve AppData'daki imzasız EXE'leri bulur. Tarama müdahalesizdir — yalnızca açıkça seçtikleriniz temizlenir."},
            ["btn_start_scan"]   = new[]{"Vollständigen Scan starten","Start full scan","Avvia scansione completa",
                                         "Iniciar análisis completo","Lancer l'analyse complète",
                                         "Tam taramayı başlat"},
            ["scan_running"]     = new[]{"Scan läuft …","Scanning …","Scansione in corso …","Analizando …",
                                         "Analyse en cours …","Taranıyor …"},
            ["scan_found"]       = new[]{"{0} Funde bisher","{0} findings so far","{0} risultati finora",
                                         "{0} hallazgos hasta ahora","{0} résultats pour l'instant",
                                         "Şu ana kadar {0} bulgu"},
            ["btn_cancel_scan"]  = new[]{"Scan abbrechen","Cancel scan","Annulla scansione","Cancelar análisis",
                                         "Annuler l'analyse","Taramayı iptal et"},

            // ---- Results --------------------------------------------------
            ["hash_lookup"]      = new[]{"Hash-Lookup gegen MalwareBazaar …","Hash lookup against MalwareBazaar …",
                                         "Verifica hash su MalwareBazaar …","Consulta de hash en MalwareBazaar …",
                                         "Vérification des hachages sur MalwareBazaar …","MalwareBazaar'da hash sorgusu …"},
            ["results_count"]    = new[]{"{0} Funde","{0} findings","{0} risultati","{0} hallazgos","{0} résultats","{0} bulgu"},
            ["results_left"]     = new[]{"{0} Funde übrig","{0} findings left","{0} risultati rimasti","Quedan {0} hallazgos","{0} résultats restants","{0} bulgu kaldı"},
            ["summary"]          = new[]{"{0} hoch · {1} mittel · {2} gering","{0} high · {1} medium · {2} low",
                                         "{0} alto · {1} medio · {2} basso","{0} alto · {1} medio · {2} bajo",
                                         "{0} élevé · {1} moyen · {2} faible","{0} yüksek · {1} orta · {2} düşük"},
            ["summary_known"]    = new[]{"  ·  {0} bestätigte Malware","  ·  {0} confirmed malware","  ·  {0} malware confermati",
                                         "  ·  {0} malware confirmados","  ·  {0} malwares confirmés","  ·  {0} doğrulanmış kötü amaçlı yazılım"},
            ["btn_deselect"]     = new[]{"Alle aus","Deselect all","Deseleziona tutto","Desmarcar todo","Tout désélectionner","Tümünü kaldır"},
            ["btn_select_high"]  = new[]{"Nur HOCH wählen","Select HIGH only","Solo ALTO","Solo ALTO","ÉLEVÉ uniquement","Yalnızca YÜKSEK"},
            ["detail_head"]      = new[]{"Detail","Details","Dettagli","Detalles","Détails","Ayrıntılar"},
            ["detail_pick"]      = new[]{"Eintrag wählen, um Details zu sehen.","Select an entry to see details.",
                                         "Seleziona una voce per vedere i dettagli.","Selecciona una entrada para ver los detalles.",
                                         "Sélectionnez une entrée pour voir les détails.",
                                         "Ayrıntıları görmek için bir girdi seçin."},
            ["detail_location"]  = new[]{"Ort","Location","Posizione","Ubicación","Emplacement","Konum"},
            ["detail_evidence"]  = new[]{"Beweis","Evidence","Prova","Evidencia","Preuve","Kanıt"},
            ["none_given"]       = new[]{"(keine Angabe)","(not specified)","(non indicato)","(sin indicar)",
                                         "(non indiqué)","(belirtilmemiş)"},
            ["none"]             = new[]{"(keine)","(none)","(nessuna)","(ninguna)","(aucune)","(yok)"},
            ["risk_high"]        = new[]{"HOCH","HIGH","ALTO","ALTO","ÉLEVÉ","YÜKSEK"},
            ["risk_medium"]      = new[]{"MITTEL","MEDIUM","MEDIO","MEDIO","MOYEN","ORTA"},
            ["risk_low"]         = new[]{"GERING","LOW","BASSO","BAJO","FAIBLE","DÜŞÜK"},
            ["risk_info"]        = new[]{"INFO","INFO","INFO","INFO","INFO","BİLGİ"},

            // ---- Footer ---------------------------------------------------
            ["footer_ready"]       = new[]{"Bereit.","Ready.","Pronto.","Listo.","Prêt.","Hazır."},
            ["footer_loading_rules"] = new[]{"Lade aktuelle Regeln …","Loading current rules …",
                                         "Caricamento regole aggiornate …","Cargando reglas actuales …",
                                         "Chargement des règles à jour …","Güncel kurallar yükleniyor …"},
            ["footer_rules"]       = new[]{"Bereit. Regelsatz: {0}","Ready. Rule set: {0}",
                                         "Pronto. Regole: {0}","Listo. Reglas: {0}","Prêt. Règles : {0}",
                                         "Hazır. Kural seti: {0}"},
            ["hash_on"]          = new[]{"  ·  Hash-Lookup aktiv","  ·  Hash lookup on","  ·  Verifica hash attiva",
                                         "  ·  Consulta de hash activa","  ·  Vérification des hachages active",
                                         "  ·  Hash sorgusu açık"},
            ["hash_off"]         = new[]{"  ·  Hash-Lookup AUS","  ·  Hash lookup OFF","  ·  Verifica hash DISATTIVATA",
                                         "  ·  Consulta de hash DESACTIVADA","  ·  Vérification des hachages DÉSACTIVÉE",
                                         "  ·  Hash sorgusu KAPALI"},
            ["footer_done"]        = new[]{"Scan abgeschlossen — {0} Funde in {1} Sekunden.","Scan finished — {0} findings in {1} seconds.",
                                         "Scansione completata — {0} risultati in {1} secondi.","Análisis terminado — {0} hallazgos en {1} segundos.",
                                         "Analyse terminée — {0} résultats en {1} secondes.","Tarama tamamlandı — {1} saniyede {0} bulgu."},
            ["footer_cancelled"]   = new[]{"Scan abgebrochen.","Scan cancelled.","Scansione annullata.","Análisis cancelado.",
                                         "Analyse annulée.","Tarama iptal edildi."},
            ["footer_cleaning"]    = new[]{"Bereinigung läuft …","Cleaning …","Pulizia in corso …","Limpiando …",
                                         "Nettoyage en cours …","Temizleniyor …"},
            ["footer_cleaned"]     = new[]{"Bereinigt: {0}  ·  fehlgeschlagen: {1}","Cleaned: {0}  ·  failed: {1}",
                                         "Puliti: {0}  ·  non riusciti: {1}","Limpiados: {0}  ·  fallidos: {1}",
                                         "Nettoyés : {0}  ·  échecs : {1}","Temizlenen: {0}  ·  başarısız: {1}"},
            ["footer_quarantine"]  = new[]{"  ·  Quarantäne: {0}","  ·  Quarantine: {0}","  ·  Quarantena: {0}",
                                         "  ·  Cuarentena: {0}","  ·  Quarantaine : {0}","  ·  Karantina: {0}"},
            ["btn_new_scan"]     = new[]{"Neuer Scan","New scan","Nuova scansione","Nuevo análisis",
                                         "Nouvelle analyse","Yeni tarama"},
            ["btn_report"]       = new[]{"Bericht speichern","Save report","Salva rapporto","Guardar informe",
                                         "Enregistrer le rapport","Raporu kaydet"},
            ["btn_clean"]        = new[]{"Ausgewählte bereinigen","Clean selected","Pulisci selezionati",
                                         "Limpiar seleccionados","Nettoyer la sélection","Seçilenleri temizle"},

            // ---- Defender -------------------------------------------------
            ["defender_need_admin"] = new[]{"Defender-Scans brauchen Administrator-Rechte. Jetzt als Administrator neu starten?",
                                         "Defender scans need administrator rights. Restart as administrator now?",
                                         "Le scansioni di Defender richiedono i diritti di amministratore. Riavviare ora come amministratore?",
                                         "Los análisis de Defender necesitan derechos de administrador. ¿Reiniciar ahora como administrador?",
                                         "Les analyses Defender nécessitent les droits d'administrateur. Redémarrer maintenant en administrateur ?",
                                         "Defender taramaları yönetici hakları gerektirir. Şimdi yönetici olarak yeniden başlatılsın mı?"},
            ["def_quick_label"]  = new[]{"Defender Schnell-Scan","Defender quick scan","Scansione rapida Defender",
                                         "Análisis rápido de Defender","Analyse rapide Defender","Defender hızlı tarama"},
            ["def_full_label"]   = new[]{"Defender Vollständiger Scan","Defender full scan","Scansione completa Defender",
                                         "Análisis completo de Defender","Analyse complète Defender","Defender tam tarama"},
            ["def_offline_label"] = new[]{"Defender Offline-Boot-Scan","Defender offline boot scan","Scansione offline all'avvio Defender",
                                         "Análisis sin conexión de Defender","Analyse hors ligne Defender","Defender çevrimdışı önyükleme taraması"},
            ["def_started"]      = new[]{"{0} gestartet — Verlauf in der Defender-Sicherheits-App.","{0} started — see the history in the Windows Security app.",
                                         "{0} avviata — cronologia nell'app Sicurezza di Windows.","{0} iniciado — historial en la app Seguridad de Windows.",
                                         "{0} lancée — historique dans l'application Sécurité Windows.","{0} başlatıldı — geçmiş Windows Güvenliği uygulamasında."},
            ["def_offline_queued"] = new[]{"Offline-Scan eingereiht. Windows wird gleich neu gestartet.\n\nBitte alle Arbeiten speichern.",
                                         "Offline scan queued. Windows will restart shortly.\n\nPlease save all your work.",
                                         "Scansione offline in coda. Windows si riavvierà a breve.\n\nSalva tutto il lavoro.",
                                         "Análisis sin conexión en cola. Windows se reiniciará en breve.\n\nGuarda todo tu trabajo.",
                                         "Analyse hors ligne programmée. Windows va redémarrer sous peu.\n\nEnregistrez tout votre travail.",
                                         "Çevrimdışı tarama sıraya alındı. Windows birazdan yeniden başlayacak.\n\nLütfen tüm çalışmalarınızı kaydedin."},
            ["def_failed"]       = new[]{"{0} konnte nicht gestartet werden:\n\n{1}","{0} could not be started:\n\n{1}",
                                         "Impossibile avviare {0}:\n\n{1}","No se pudo iniciar {0}:\n\n{1}",
                                         "Impossible de lancer {0} :\n\n{1}","{0} başlatılamadı:\n\n{1}"},

            // ---- MalwareBazaar help text ---------------------------------
            ["mb_known_title"]   = new[]{"Bekannte Malware: {0}  →  {1}","Known malware: {0}  →  {1}",
                                         "Malware nota: {0}  →  {1}","Malware conocido: {0}  →  {1}",
                                         "Malware connu : {0}  →  {1}","Bilinen kötü amaçlı yazılım: {0}  →  {1}"},
            ["mb_known_desc"]    = new[]{"MalwareBazaar-Treffer: {0}{1}\n\nDie Datei ist nachweislich Malware. Sofort entfernen.",
                                         "MalwareBazaar match: {0}{1}\n\nThis file is confirmed malware. Remove it immediately.",
                                         "Corrispondenza MalwareBazaar: {0}{1}\n\nIl file è malware accertato. Rimuovilo subito.",
                                         "Coincidencia en MalwareBazaar: {0}{1}\n\nEl archivo es malware confirmado. Elimínalo de inmediato.",
                                         "Correspondance MalwareBazaar : {0}{1}\n\nCe fichier est un malware avéré. Supprimez-le immédiatement.",
                                         "MalwareBazaar eşleşmesi: {0}{1}\n\nDosya kesin olarak kötü amaçlı yazılımdır. Hemen kaldırın."},
            ["mb_nosig"]         = new[]{"(ohne Signaturname)","(no signature name)","(senza nome firma)",
                                         "(sin nombre de firma)","(sans nom de signature)","(imza adı yok)"},
            ["mb_tags"]          = new[]{"  ·  Tags: {0}","  ·  Tags: {0}","  ·  Tag: {0}","  ·  Etiquetas: {0}","  ·  Tags : {0}","  ·  Etiketler: {0}"},
            ["mb_unknown"]       = new[]{"\n\nMalwareBazaar kennt diesen Hash nicht — also kein bestätigter Treffer, aber das Muster (unsigniert + jung + AppData) bleibt verdächtig.",
                                         "\n\nMalwareBazaar does not know this hash — so no confirmed match, but the pattern (unsigned + new + AppData) remains suspicious.",
                                         "\n\nMalwareBazaar non conosce questo hash — quindi nessuna corrispondenza confermata, ma lo schema (non firmato + recente + AppData) resta sospetto.",
                                         "\n\nMalwareBazaar no conoce este hash — no hay coincidencia confirmada, pero el patrón (sin firmar + reciente + AppData) sigue siendo sospechoso.",
                                         "\n\nMalwareBazaar ne connaît pas ce hachage — pas de correspondance confirmée, mais le schéma (non signé + récent + AppData) reste suspect.",
                                         "\n\nMalwareBazaar bu hash'i tanımıyor — doğrulanmış eşleşme yok, ancak örüntü (imzasız + yeni + AppData) şüpheli olmaya devam ediyor."},
            ["mb_error"]         = new[]{"\n\nHash-Lookup-Fehler: {0}","\n\nHash lookup error: {0}","\n\nErrore verifica hash: {0}",
                                         "\n\nError en la consulta de hash: {0}","\n\nErreur de vérification du hachage : {0}",
                                         "\n\nHash sorgusu hatası: {0}"},
            ["mb_off"]           = new[]{"\n\n(Hash-Lookup deaktiviert — kein MalwareBazaar-Auth-Key in den Regeln.)",
                                         "\n\n(Hash lookup disabled — no MalwareBazaar auth key in the rules.)",
                                         "\n\n(Verifica hash disattivata — nessuna chiave MalwareBazaar nelle regole.)",
                                         "\n\n(Consulta de hash desactivada — no hay clave de MalwareBazaar en las reglas.)",
                                         "\n\n(Vérification désactivée — aucune clé MalwareBazaar dans les règles.)",
                                         "\n\n(Hash sorgusu kapalı — kurallarda MalwareBazaar anahtarı yok.)"},

            // ---- Cleanup --------------------------------------------------
            ["clean_none"]       = new[]{"Keine Einträge ausgewählt.","No entries selected.","Nessuna voce selezionata.",
                                         "No hay entradas seleccionadas.","Aucune entrée sélectionnée.","Hiçbir girdi seçilmedi."},
            ["clean_need_admin"]  = new[]{"{0} der {1} ausgewählten Aktionen brauchen Admin-Rechte. Jetzt als Administrator neu starten? Der Scan muss danach erneut ausgeführt werden.",
                                         "{0} of the {1} selected actions need admin rights. Restart as administrator now? The scan has to be run again afterwards.",
                                         "{0} delle {1} azioni selezionate richiedono diritti di amministratore. Riavviare ora come amministratore? Poi la scansione va ripetuta.",
                                         "{0} de las {1} acciones seleccionadas necesitan derechos de administrador. ¿Reiniciar ahora como administrador? Después habrá que repetir el análisis.",
                                         "{0} des {1} actions sélectionnées nécessitent les droits d'administrateur. Redémarrer maintenant en administrateur ? L'analyse devra ensuite être relancée.",
                                         "Seçilen {1} işlemden {0} tanesi yönetici hakları gerektiriyor. Şimdi yönetici olarak yeniden başlatılsın mı? Ardından tarama tekrar yapılmalı."},
            ["clean_need_admin_title"] = new[]{"Admin-Rechte erforderlich","Admin rights required","Diritti di amministratore necessari",
                                         "Se necesitan derechos de administrador","Droits d'administrateur requis","Yönetici hakları gerekli"},
            ["clean_confirm"]    = new[]{"{0} Einträge werden bereinigt:\n · Browser-Daten: Push-Abos blockiert, Extensions in Quarantäne\n · Autostart-Einträge: aus Registry/Ordner entfernt (in Quarantäne)\n · Verdächtige EXEs: nach %LOCALAPPDATA%\\QuaviTec\\Quarantine verschoben\n · Dienste/Tasks/Hosts: gestoppt/deaktiviert/zurückgesetzt\n\nVorher wird ein System-Wiederherstellungspunkt versucht. Fortfahren?",
                                         "{0} entries will be cleaned:\n · Browser data: push subscriptions blocked, extensions quarantined\n · Autostart entries: removed from registry/folder (quarantined)\n · Suspicious EXEs: moved to %LOCALAPPDATA%\\QuaviTec\\Quarantine\n · Services/tasks/hosts: stopped/disabled/reset\n\nA system restore point will be attempted first. Continue?",
                                         "Verranno puliti {0} elementi:\n · Dati del browser: notifiche push bloccate, estensioni in quarantena\n · Voci di avvio: rimosse da registro/cartella (in quarantena)\n · EXE sospetti: spostati in %LOCALAPPDATA%\\QuaviTec\\Quarantine\n · Servizi/attività/hosts: arrestati/disattivati/ripristinati\n\nPrima si tenta di creare un punto di ripristino. Continuare?",
                                         "Se limpiarán {0} entradas:\n · Datos del navegador: notificaciones push bloqueadas, extensiones en cuarentena\n · Entradas de inicio: quitadas del registro/carpeta (en cuarentena)\n · EXE sospechosos: movidos a %LOCALAPPDATA%\\QuaviTec\\Quarantine\n · Servicios/tareas/hosts: detenidos/desactivados/restablecidos\n\nAntes se intenta crear un punto de restauración. ¿Continuar?",
                                         "{0} entrées vont être nettoyées :\n · Données du navigateur : notifications push bloquées, extensions en quarantaine\n · Entrées de démarrage : retirées du registre/dossier (en quarantaine)\n · EXE suspects : déplacés vers %LOCALAPPDATA%\\QuaviTec\\Quarantine\n · Services/tâches/hosts : arrêtés/désactivés/réinitialisés\n\nUn point de restauration sera d'abord tenté. Continuer ?",
                                         "{0} girdi temizlenecek:\n · Tarayıcı verileri: anlık bildirim abonelikleri engellenir, uzantılar karantinaya alınır\n · Otomatik başlatma girdileri: kayıt defterinden/klasörden kaldırılır (karantinaya)\n · Şüpheli EXE'ler: %LOCALAPPDATA%\\QuaviTec\\Quarantine klasörüne taşınır\n · Hizmetler/görevler/hosts: durdurulur/devre dışı bırakılır/sıfırlanır\n\nÖnce bir sistem geri yükleme noktası denenir. Devam edilsin mi?"},
            ["clean_confirm_title"] = new[]{"Bereinigung bestätigen","Confirm cleanup","Conferma pulizia","Confirmar limpieza",
                                         "Confirmer le nettoyage","Temizliği onayla"},
            ["clean_failed"]     = new[]{"Einige Aktionen sind fehlgeschlagen. Klicken Sie auf „Bericht speichern“, um die Details zu sehen.",
                                         "Some actions failed. Click “Save report” to see the details.",
                                         "Alcune azioni non sono riuscite. Fai clic su “Salva rapporto” per i dettagli.",
                                         "Algunas acciones fallaron. Haz clic en «Guardar informe» para ver los detalles.",
                                         "Certaines actions ont échoué. Cliquez sur « Enregistrer le rapport » pour voir les détails.",
                                         "Bazı işlemler başarısız oldu. Ayrıntılar için “Raporu kaydet”e tıklayın."},
            ["restore_desc"]     = new[]{"Vor QuaviTec","Before QuaviTec","Prima di QuaviTec",
                                         "Antes de QuaviTec","Avant QuaviTec","QuaviTec öncesi"},
            ["report_saved"]     = new[]{"Bericht gespeichert:\n\n{0}\n\nJetzt im Browser öffnen?","Report saved:\n\n{0}\n\nOpen it in the browser now?",
                                         "Rapporto salvato:\n\n{0}\n\nAprirlo ora nel browser?","Informe guardado:\n\n{0}\n\n¿Abrirlo ahora en el navegador?",
                                         "Rapport enregistré :\n\n{0}\n\nL'ouvrir maintenant dans le navigateur ?",
                                         "Rapor kaydedildi:\n\n{0}\n\nŞimdi tarayıcıda açılsın mı?"},
            ["report_failed"]    = new[]{"Bericht konnte nicht gespeichert werden:\n\n{0}","The report could not be saved:\n\n{0}",
                                         "Impossibile salvare il rapporto:\n\n{0}","No se pudo guardar el informe:\n\n{0}",
                                         "Impossible d'enregistrer le rapport :\n\n{0}","Rapor kaydedilemedi:\n\n{0}"},

            // ---- Updates / Einstellungen ---------------------------------
            ["upd_available"]    = new[]{"Neue Version {0} verfügbar","New version {0} available","Nuova versione {0} disponibile",
                                         "Nueva versión {0} disponible","Nouvelle version {0} disponible","Yeni sürüm {0} mevcut"},
            ["upd_now"]          = new[]{"Jetzt aktualisieren","Update now","Aggiorna ora","Actualizar ahora","Mettre à jour","Şimdi güncelle"},
            ["upd_later"]        = new[]{"Später","Later","Più tardi","Más tarde","Plus tard","Sonra"},
            ["upd_required"]     = new[]{"Update erforderlich","Update required","Aggiornamento obbligatorio",
                                         "Actualización obligatoria","Mise à jour obligatoire","Güncelleme gerekli"},
            ["upd_required_text"] = new[]{"Ein Update ist erforderlich. QuaviTec startet erst nach der Aktualisierung wieder.",
                                         "An update is required. QuaviTec will only start again after updating.",
                                         "È necessario un aggiornamento. QuaviTec si avvierà di nuovo solo dopo l'aggiornamento.",
                                         "Se requiere una actualización. QuaviTec solo volverá a iniciarse después de actualizar.",
                                         "Une mise à jour est nécessaire. QuaviTec ne redémarrera qu'après la mise à jour.",
                                         "Bir güncelleme gerekiyor. QuaviTec ancak güncellemeden sonra yeniden başlar."},
            ["upd_quit"]         = new[]{"Beenden","Quit","Esci","Salir","Quitter","Çıkış"},
            ["upd_mandatory"]    = new[]{"Updates sind Pflicht: QuaviTec sucht bei jedem Start nach einer neuen Version.",
                                         "Updates are required: QuaviTec checks for a new version every time it starts.",
                                         "Gli aggiornamenti sono obbligatori: QuaviTec cerca una nuova versione a ogni avvio.",
                                         "Las actualizaciones son obligatorias: QuaviTec busca una nueva versión cada vez que se inicia.",
                                         "Les mises à jour sont obligatoires : QuaviTec recherche une nouvelle version à chaque démarrage.",
                                         "Güncellemeler zorunludur: QuaviTec her başlatmada yeni bir sürüm arar."},
            ["upd_skip"]         = new[]{"Diese Version überspringen","Skip this version","Salta questa versione",
                                         "Omitir esta versión","Ignorer cette version","Bu sürümü atla"},
            ["upd_downloading"]  = new[]{"Update wird geladen … {0} %","Downloading update … {0} %","Download aggiornamento … {0} %",
                                         "Descargando actualización … {0} %","Téléchargement de la mise à jour … {0} %",
                                         "Güncelleme indiriliyor … %{0}"},
            ["upd_starting"]     = new[]{"Installation wird gestartet …","Starting installation …","Avvio dell'installazione …",
                                         "Iniciando la instalación …","Lancement de l'installation …","Kurulum başlatılıyor …"},
            ["upd_failed"]       = new[]{"Update fehlgeschlagen:\n{0}","Update failed:\n{0}","Aggiornamento non riuscito:\n{0}",
                                         "La actualización falló:\n{0}","Échec de la mise à jour :\n{0}","Güncelleme başarısız:\n{0}"},
            ["upd_busy"]         = new[]{"Bitte warte, bis Scan bzw. Bereinigung fertig sind.","Please wait until the scan or cleanup has finished.",
                                         "Attendi la fine della scansione o della pulizia.","Espera a que termine el análisis o la limpieza.",
                                         "Patientez jusqu'à la fin de l'analyse ou du nettoyage.",
                                         "Lütfen tarama veya temizlik bitene kadar bekleyin."},
            ["set_title"]        = new[]{"Einstellungen","Settings","Impostazioni","Ajustes","Réglages","Ayarlar"},
            ["set_appearance"]   = new[]{"Darstellung","Appearance","Aspetto","Apariencia","Apparence","Görünüm"},
            ["mode_system"]      = new[]{"Wie Windows","Like Windows","Come Windows","Como Windows","Comme Windows","Windows gibi"},
            ["mode_light"]       = new[]{"Hell","Light","Chiaro","Claro","Clair","Açık"},
            ["mode_dark"]        = new[]{"Dunkel","Dark","Scuro","Oscuro","Sombre","Koyu"},
            ["set_language"]     = new[]{"Sprache","Language","Lingua","Idioma","Langue","Dil"},
            ["set_updates"]      = new[]{"Updates","Updates","Aggiornamenti","Actualizaciones","Mises à jour","Güncellemeler"},
            ["upd_installed"]    = new[]{"Installiert: QuaviTec {0}","Installed: QuaviTec {0}",
                                         "Installato: QuaviTec {0}","Instalado: QuaviTec {0}",
                                         "Installé : QuaviTec {0}","Yüklü: QuaviTec {0}"},
            ["upd_auto"]         = new[]{"Beim Start automatisch nach Updates suchen","Check for updates automatically at start",
                                         "Cerca aggiornamenti all'avvio","Buscar actualizaciones al iniciar",
                                         "Rechercher les mises à jour au démarrage","Açılışta güncellemeleri otomatik denetle"},
            ["upd_check_now"]    = new[]{"Jetzt nach Updates suchen","Check for updates now","Cerca aggiornamenti ora","Buscar actualizaciones ahora",
                                         "Rechercher maintenant","Güncellemeleri şimdi denetle"},
            ["upd_checking"]     = new[]{"Suche …","Checking …","Ricerca …","Buscando …","Recherche …","Denetleniyor …"},
            ["upd_none"]         = new[]{"Du hast die neueste Version.","You have the latest version.","Hai l'ultima versione.",
                                         "Tienes la última versión.","Vous avez la dernière version.","En son sürüme sahipsiniz."},
            ["upd_offline"]      = new[]{"Update-Server nicht erreichbar.","Update server not reachable.","Server degli aggiornamenti non raggiungibile.",
                                         "Servidor de actualizaciones no disponible.","Serveur de mises à jour injoignable.",
                                         "Güncelleme sunucusuna ulaşılamıyor."},
            ["set_support"]      = new[]{"Unterstützen","Support","Sostieni","Apoyar","Soutenir","Destek ol"},
            ["support_text"]     = new[]{"Power Eraser ist und bleibt kostenlos – ohne Abo, ohne Lizenz, ohne Werbung. Wenn dir das Programm hilft, freue ich mich über eine kleine Spende.",
                                         "Power Eraser is and stays free – no subscription, no licence, no ads. If the program helps you, a small donation is much appreciated.",
                                         "Power Eraser è e resterà gratuito – senza abbonamento, senza licenza, senza pubblicità. Se il programma ti è utile, una piccola donazione mi farà piacere.",
                                         "Power Eraser es y seguirá siendo gratis – sin suscripción, sin licencia, sin anuncios. Si el programa te ayuda, me alegrará una pequeña donación.",
                                         "Power Eraser est et restera gratuit – sans abonnement, sans licence, sans publicité. Si le programme vous aide, un petit don me fera plaisir.",
                                         "Power Eraser ücretsizdir ve öyle kalacak – abonelik, lisans ve reklam yok. Program işinize yarıyorsa küçük bir bağış beni mutlu eder."},
            ["donate"]           = new[]{"Spenden über Ko-fi","Donate via Ko-fi","Dona tramite Ko-fi","Donar con Ko-fi",
                                         "Faire un don via Ko-fi","Ko-fi ile bağış yap"},
            ["set_about"]        = new[]{"Über","About","Informazioni","Acerca de","À propos","Hakkında"},
            ["about_text"]       = new[]{"QuaviTec {0} · kostenlos und werbefrei · IT-Service Elnelia Lindqvist",
                                         "QuaviTec {0} · free and ad-free · IT-Service Elnelia Lindqvist",
                                         "QuaviTec {0} · gratuito e senza pubblicità · IT-Service Elnelia Lindqvist",
                                         "QuaviTec {0} · gratis y sin anuncios · IT-Service Elnelia Lindqvist",
                                         "QuaviTec {0} · gratuit et sans publicité · IT-Service Elnelia Lindqvist",
                                         "QuaviTec {0} · ücretsiz ve reklamsız · IT-Service Elnelia Lindqvist"},
            ["link_website"]     = new[]{"Website","Website","Sito web","Sitio web","Site web","Web sitesi"},
            ["link_privacy"]     = new[]{"Datenschutz","Privacy","Privacy","Privacidad","Confidentialité","Gizlilik"},
            ["link_contact"]     = new[]{"Kontakt","Contact","Contatto","Contacto","Contact","İletişim"},

            // ---- Defender dialog -----------------------------------------
            ["dlg_title"]        = new[]{"Microsoft-Defender direkt starten","Start Microsoft Defender directly",
                                         "Avvia direttamente Microsoft Defender","Iniciar Microsoft Defender directamente",
                                         "Lancer directement Microsoft Defender","Microsoft Defender'ı doğrudan başlat"},
            ["dlg_intro"]        = new[]{"Power Eraser ist heuristisch — Defender erreicht Boot-Sektor und Rootkit-Ebene, die rein nutzerseitige Scanner nicht sehen. Wählen Sie den passenden Modus für die Situation:",
                                         "Power Eraser is heuristic — Defender reaches the boot sector and rootkit level that purely user-side scanners cannot see. Choose the right mode for the situation:",
                                         "Power Eraser è euristico — Defender arriva al settore di avvio e al livello rootkit che gli scanner lato utente non vedono. Scegli la modalità adatta alla situazione:",
                                         "Power Eraser es heurístico — Defender llega al sector de arranque y al nivel de rootkits que los analizadores de usuario no ven. Elige el modo adecuado para la situación:",
                                         "Power Eraser est heuristique — Defender atteint le secteur d'amorçage et le niveau rootkit que les scanners côté utilisateur ne voient pas. Choisissez le mode adapté à la situation :",
                                         "Power Eraser sezgiseldir — Defender, yalnızca kullanıcı tarafındaki tarayıcıların göremediği önyükleme sektörüne ve rootkit düzeyine ulaşır. Duruma uygun modu seçin:"},
            ["dlg_quick"]        = new[]{"Schnell-Scan","Quick scan","Scansione rapida","Análisis rápido","Analyse rapide","Hızlı tarama"},
            ["dlg_quick_desc"]   = new[]{"~3 Min, läuft im Hintergrund. Prüft die typischen Malware-Pfade. Stört nicht beim Arbeiten.",
                                         "~3 min, runs in the background. Checks the typical malware paths. Does not interrupt your work.",
                                         "~3 min, in background. Controlla i percorsi tipici del malware. Non disturba il lavoro.",
                                         "~3 min, en segundo plano. Revisa las rutas típicas de malware. No molesta mientras trabajas.",
                                         "~3 min, en arrière-plan. Vérifie les emplacements typiques des malwares. Ne gêne pas le travail.",
                                         "~3 dk, arka planda çalışır. Tipik kötü amaçlı yazılım yollarını denetler. Çalışmanızı bölmez."},
            ["dlg_full"]         = new[]{"Vollständiger Scan","Full scan","Scansione completa","Análisis completo","Analyse complète","Tam tarama"},
            ["dlg_full_desc"]    = new[]{"~30–60 Min, läuft im Hintergrund. Geht jede Datei auf C:\\ durch. PC bleibt nutzbar, aber merklich langsamer.",
                                         "~30–60 min, runs in the background. Goes through every file on C:\\. The PC stays usable but noticeably slower.",
                                         "~30–60 min, in background. Controlla ogni file su C:\\. Il PC resta utilizzabile ma più lento.",
                                         "~30–60 min, en segundo plano. Revisa cada archivo de C:\\. El PC sigue usable, pero más lento.",
                                         "~30–60 min, en arrière-plan. Parcourt chaque fichier de C:\\. Le PC reste utilisable mais nettement plus lent.",
                                         "~30–60 dk, arka planda çalışır. C:\\ üzerindeki her dosyayı tarar. Bilgisayar kullanılabilir kalır ama belirgin şekilde yavaşlar."},
            ["dlg_offline"]      = new[]{"Offline-Boot-Scan","Offline boot scan","Scansione offline all'avvio","Análisis sin conexión",
                                         "Analyse hors ligne","Çevrimdışı önyükleme taraması"},
            ["dlg_reboot"]       = new[]{"NEUSTART","REBOOT","RIAVVIO","REINICIO","REDÉMARRAGE","YENİDEN BAŞLATMA"},
            ["dlg_offline_desc"] = new[]{"Stärkster Modus — scannt vor dem Windows-Start. Findet Rootkits und Bootkits, die im laufenden System unsichtbar bleiben. Der PC startet automatisch neu, scannt ~15 Min und bootet dann normal weiter. Vorher unbedingt alle offenen Arbeiten speichern!",
                                         "Strongest mode — scans before Windows starts. Finds rootkits and bootkits that stay invisible in the running system. The PC restarts automatically, scans for ~15 min and then boots normally. Save all open work first!",
                                         "Modalità più potente — scansiona prima dell'avvio di Windows. Trova rootkit e bootkit invisibili nel sistema in esecuzione. Il PC si riavvia da solo, scansiona per ~15 min e poi si avvia normalmente. Salva prima tutto il lavoro aperto!",
                                         "Modo más potente — analiza antes de que arranque Windows. Encuentra rootkits y bootkits invisibles en el sistema en marcha. El PC se reinicia solo, analiza ~15 min y luego arranca con normalidad. ¡Guarda antes todo el trabajo abierto!",
                                         "Mode le plus puissant — analyse avant le démarrage de Windows. Trouve les rootkits et bootkits invisibles dans le système en cours. Le PC redémarre automatiquement, analyse ~15 min puis démarre normalement. Enregistrez d'abord tout travail ouvert !",
                                         "En güçlü mod — Windows başlamadan önce tarar. Çalışan sistemde görünmeyen rootkit ve bootkit'leri bulur. Bilgisayar otomatik olarak yeniden başlar, ~15 dk tarar ve ardından normal açılır. Önce tüm açık çalışmalarınızı kaydedin!"},
            ["dlg_note_label"]   = new[]{"Hinweis:","Note:","Nota:","Nota:","Remarque :","Not:"},
            ["dlg_note"]         = new[]{"Alle Scans brauchen Administrator-Rechte. Die Ergebnisse erscheinen in der Windows-Sicherheits-App unter „Schutzverlauf“.",
                                         "All scans need administrator rights. The results appear in the Windows Security app under “Protection history”.",
                                         "Tutte le scansioni richiedono diritti di amministratore. I risultati compaiono nell'app Sicurezza di Windows in “Cronologia protezione”.",
                                         "Todos los análisis necesitan derechos de administrador. Los resultados aparecen en la app Seguridad de Windows en «Historial de protección».",
                                         "Toutes les analyses nécessitent les droits d'administrateur. Les résultats apparaissent dans l'application Sécurité Windows sous « Historique de protection ».",
                                         "Tüm taramalar yönetici hakları gerektirir. Sonuçlar Windows Güvenliği uygulamasında “Koruma geçmişi” altında görünür."},
            ["dlg_start"]        = new[]{"Scan starten","Start scan","Avvia scansione","Iniciar análisis","Lancer l'analyse","Taramayı başlat"},
            ["dlg_offline_confirm"] = new[]{"Der Offline-Boot-Scan startet den PC innerhalb der nächsten 1–2 Minuten neu.\n\nBitte vorher alle offenen Programme schließen und ungesicherte Arbeiten speichern.\n\nWirklich jetzt anstoßen?",
                                         "The offline boot scan restarts the PC within the next 1–2 minutes.\n\nPlease close all open programs and save unsaved work first.\n\nReally start it now?",
                                         "La scansione offline riavvia il PC entro 1–2 minuti.\n\nChiudi prima tutti i programmi aperti e salva il lavoro non salvato.\n\nAvviarla davvero ora?",
                                         "El análisis sin conexión reinicia el PC en los próximos 1–2 minutos.\n\nCierra antes todos los programas abiertos y guarda el trabajo sin guardar.\n\n¿Iniciarlo de verdad ahora?",
                                         "L'analyse hors ligne redémarre le PC dans les 1–2 prochaines minutes.\n\nFermez d'abord tous les programmes ouverts et enregistrez le travail non enregistré.\n\nVraiment la lancer maintenant ?",
                                         "Çevrimdışı önyükleme taraması bilgisayarı 1–2 dakika içinde yeniden başlatır.\n\nÖnce tüm açık programları kapatın ve kaydedilmemiş çalışmaları kaydedin.\n\nŞimdi gerçekten başlatılsın mı?"},
            ["dlg_offline_confirm_title"] = new[]{"Offline-Scan – Neustart bestätigen","Offline scan – confirm restart",
                                         "Scansione offline – conferma riavvio","Análisis sin conexión – confirmar reinicio",
                                         "Analyse hors ligne – confirmer le redémarrage","Çevrimdışı tarama – yeniden başlatmayı onayla"},
            ["ds_queued"]        = new[]{"Scan-Auftrag abgesetzt (Cmdlet hängt, Dienst übernimmt).","Scan request sent (cmdlet still running, the service takes over).",
                                         "Richiesta di scansione inviata (il servizio la prende in carico).","Solicitud de análisis enviada (el servicio se encarga).",
                                         "Demande d'analyse envoyée (le service prend le relais).","Tarama isteği gönderildi (hizmet devraldı)."},
            ["ds_accepted"]      = new[]{"Defender-Scan-Auftrag akzeptiert.","Defender scan request accepted.","Richiesta di scansione Defender accettata.",
                                         "Solicitud de análisis de Defender aceptada.","Demande d'analyse Defender acceptée.",
                                         "Defender tarama isteği kabul edildi."},
            ["rp_ok"]            = new[]{"Wiederherstellungspunkt angelegt.","Restore point created.","Punto di ripristino creato.",
                                         "Punto de restauración creado.","Point de restauration créé.","Geri yükleme noktası oluşturuldu."},

            // ---- Scanner: scope descriptions -----------------------------
            ["sc_autostart"]     = new[]{"Autostart (Registry & Ordner)","Autostart (registry & folders)","Avvio automatico (registro e cartelle)",
                                         "Inicio automático (registro y carpetas)","Démarrage auto (registre et dossiers)",
                                         "Otomatik başlatma (kayıt defteri ve klasörler)"},
            ["sc_push"]          = new[]{"Browser-Push-Benachrichtigungen","Browser push notifications","Notifiche push del browser",
                                         "Notificaciones push del navegador","Notifications push du navigateur","Tarayıcı anlık bildirimleri"},
            ["sc_ext"]           = new[]{"Browser-Erweiterungen & Hijacker","Browser extensions & hijackers","Estensioni del browser e hijacker",
                                         "Extensiones del navegador y secuestradores","Extensions de navigateur et pirates",
                                         "Tarayıcı uzantıları ve korsanlar"},
            ["sc_defender"]      = new[]{"Defender-Status & Ausnahmen","Defender status & exclusions","Stato di Defender ed esclusioni",
                                         "Estado de Defender y exclusiones","État de Defender et exclusions",
                                         "Defender durumu ve istisnalar"},
            ["sc_hosts"]         = new[]{"Hosts / Proxy / DNS","Hosts / proxy / DNS","Hosts / proxy / DNS","Hosts / proxy / DNS",
                                         "Hosts / proxy / DNS","Hosts / proxy / DNS"},
            ["sc_pup"]           = new[]{"Bekannte PUPs / Bloatware","Known PUPs / bloatware","PUP / bloatware noti",
                                         "PUP / bloatware conocidos","PUP / bloatwares connus","Bilinen PUP'lar / şişirme yazılımlar"},
            ["sc_remote"]        = new[]{"Fernwartungs-Tools","Remote-access tools","Strumenti di accesso remoto","Herramientas de acceso remoto",
                                         "Outils d'accès à distance","Uzaktan erişim araçları"},
            ["sc_tasks"]         = new[]{"Geplante Tasks","Scheduled tasks","Attività pianificate","Tareas programadas","Tâches planifiées",
                                         "Zamanlanmış görevler"},
            ["sc_services"]      = new[]{"Verdächtige Dienste","Suspicious services","Servizi sospetti","Servicios sospechosos",
                                         "Services suspects","Şüpheli hizmetler"},
            ["sc_exe"]           = new[]{"Verdächtige EXEs in Temp / AppData","Suspicious EXEs in Temp / AppData","EXE sospetti in Temp / AppData",
                                         "EXE sospechosos en Temp / AppData","EXE suspects dans Temp / AppData",
                                         "Temp / AppData'daki şüpheli EXE'ler"},

            // ---- Scanner: progress status lines --------------------------
            ["rep_autostart_reg"] = new[]{"Autostart-Registry …","Autostart registry …","Registro di avvio …","Registro de inicio …",
                                         "Registre de démarrage …","Otomatik başlatma kayıt defteri …"},
            ["rep_startup"]      = new[]{"Autostart-Ordner …","Startup folders …","Cartelle di avvio …","Carpetas de inicio …",
                                         "Dossiers de démarrage …","Başlangıç klasörleri …"},
            ["rep_push"]         = new[]{"Push-Abos in {0} …","Push subscriptions in {0} …","Notifiche push in {0} …","Notificaciones push en {0} …",
                                         "Notifications push dans {0} …","{0} içindeki anlık bildirimler …"},
            ["rep_ext"]          = new[]{"Erweiterungen in {0} …","Extensions in {0} …","Estensioni in {0} …","Extensiones en {0} …",
                                         "Extensions dans {0} …","{0} içindeki uzantılar …"},
            ["rep_defender"]     = new[]{"Defender-Registry prüfen …","Checking Defender registry …","Controllo registro di Defender …",
                                         "Revisando el registro de Defender …","Vérification du registre Defender …",
                                         "Defender kayıt defteri denetleniyor …"},
            ["rep_hosts"]        = new[]{"Hosts-Datei prüfen …","Checking hosts file …","Controllo file hosts …","Revisando el archivo hosts …",
                                         "Vérification du fichier hosts …","Hosts dosyası denetleniyor …"},
            ["rep_proxy"]        = new[]{"System-Proxy prüfen …","Checking system proxy …","Controllo proxy di sistema …",
                                         "Revisando el proxy del sistema …","Vérification du proxy système …",
                                         "Sistem proxy'si denetleniyor …"},
            ["rep_dns"]          = new[]{"DNS-Server prüfen …","Checking DNS servers …","Controllo server DNS …","Revisando los servidores DNS …",
                                         "Vérification des serveurs DNS …","DNS sunucuları denetleniyor …"},
            ["rep_pup"]          = new[]{"Installierte Programme prüfen …","Checking installed programs …","Controllo programmi installati …",
                                         "Revisando los programas instalados …","Vérification des programmes installés …",
                                         "Yüklü programlar denetleniyor …"},
            ["rep_remote"]       = new[]{"Fernwartungs-Tools …","Remote-access tools …","Strumenti di accesso remoto …",
                                         "Herramientas de acceso remoto …","Outils d'accès à distance …","Uzaktan erişim araçları …"},
            ["rep_tasks"]        = new[]{"Geplante Tasks abfragen …","Querying scheduled tasks …","Lettura attività pianificate …",
                                         "Consultando tareas programadas …","Lecture des tâches planifiées …",
                                         "Zamanlanmış görevler sorgulanıyor …"},
            ["rep_tasks_fail"]   = new[]{"schtasks fehlgeschlagen: {0}","schtasks failed: {0}","schtasks non riuscito: {0}",
                                         "schtasks falló: {0}","Échec de schtasks : {0}","schtasks başarısız: {0}"},
            ["rep_services"]     = new[]{"Dienste prüfen …","Checking services …","Controllo servizi …","Revisando servicios …",
                                         "Vérification des services …","Hizmetler denetleniyor …"},
            ["rep_services_fail"] = new[]{"Dienst-Scan fehlgeschlagen: {0}","Service scan failed: {0}","Scansione servizi non riuscita: {0}",
                                         "Falló el análisis de servicios: {0}","Échec de l'analyse des services : {0}",
                                         "Hizmet taraması başarısız: {0}"},
            ["rep_exe"]          = new[]{"Scanne {0} …","Scanning {0} …","Scansione di {0} …","Analizando {0} …","Analyse de {0} …","{0} taranıyor …"},

            // ---- Scanner: findings (title/desc/evidence templates) -------
            ["f_autostart_risky"] = new[]{"Autostart aus User-Schreib-Bereich (Temp/AppData/Downloads) — typische Persistenz-Stelle für Malware.",
                                         "Autostart from a user-writable location (Temp/AppData/Downloads) — a typical persistence spot for malware.",
                                         "Avvio automatico da un'area scrivibile dall'utente (Temp/AppData/Download) — tipico punto di persistenza del malware.",
                                         "Inicio automático desde una zona escribible por el usuario (Temp/AppData/Descargas) — lugar típico de persistencia de malware.",
                                         "Démarrage auto depuis un emplacement modifiable par l'utilisateur (Temp/AppData/Téléchargements) — emplacement typique de persistance des malwares.",
                                         "Kullanıcının yazabildiği bir konumdan otomatik başlatma (Temp/AppData/İndirilenler) — kötü amaçlı yazılımlar için tipik kalıcılık noktası."},
            ["f_autostart_normal"] = new[]{"Autostart-Eintrag. Wenn unbekannt: prüfen oder entfernen.","Autostart entry. If unknown: check or remove.",
                                         "Voce di avvio automatico. Se sconosciuta: verifica o rimuovi.","Entrada de inicio automático. Si es desconocida: revisar o eliminar.",
                                         "Entrée de démarrage auto. Si inconnue : vérifier ou supprimer.",
                                         "Otomatik başlatma girdisi. Bilinmiyorsa: denetleyin veya kaldırın."},
            ["f_startup_risky"]  = new[]{"Autostart-Verknüpfung zeigt in einen User-Schreib-Bereich — sehr verdächtig.",
                                         "Startup shortcut points into a user-writable location — very suspicious.",
                                         "Il collegamento di avvio punta a un'area scrivibile dall'utente — molto sospetto.",
                                         "El acceso directo de inicio apunta a una zona escribible por el usuario — muy sospechoso.",
                                         "Le raccourci de démarrage pointe vers un emplacement modifiable par l'utilisateur — très suspect.",
                                         "Başlangıç kısayolu kullanıcının yazabildiği bir konumu gösteriyor — çok şüpheli."},
            ["f_startup_normal"] = new[]{"Autostart-Eintrag. Wenn unbekannt: prüfen.","Autostart entry. If unknown: check it.",
                                         "Voce di avvio automatico. Se sconosciuta: verifica.","Entrada de inicio automático. Si es desconocida: revisar.",
                                         "Entrée de démarrage auto. Si inconnue : vérifier.","Otomatik başlatma girdisi. Bilinmiyorsa: denetleyin."},
            ["f_push_scare"]     = new[]{"Diese Seite darf Pop-up-Benachrichtigungen schicken — die Domain wirkt wie eine bekannte Scareware-Quelle („Virus gefunden“, „Microsoft Support“).",
                                         "This site may send pop-up notifications — the domain looks like a known scareware source (“virus found”, “Microsoft support”).",
                                         "Questo sito può inviare notifiche pop-up — il dominio sembra una nota fonte di scareware (“virus trovato”, “supporto Microsoft”).",
                                         "Este sitio puede enviar notificaciones emergentes — el dominio parece una fuente conocida de scareware («virus encontrado», «soporte de Microsoft»).",
                                         "Ce site peut envoyer des notifications — le domaine ressemble à une source connue de scareware (« virus détecté », « support Microsoft »).",
                                         "Bu site açılır bildirim gönderebilir — alan adı bilinen bir korkutma yazılımı kaynağına benziyor (“virüs bulundu”, “Microsoft desteği”)."},
            ["f_push_normal"]    = new[]{"Diese Seite darf Pop-up-Benachrichtigungen schicken. Falls unbekannt: entfernen.",
                                         "This site may send pop-up notifications. If unknown: remove.",
                                         "Questo sito può inviare notifiche pop-up. Se sconosciuto: rimuovi.",
                                         "Este sitio puede enviar notificaciones emergentes. Si es desconocido: eliminar.",
                                         "Ce site peut envoyer des notifications. Si inconnu : supprimer.",
                                         "Bu site açılır bildirim gönderebilir. Bilinmiyorsa: kaldırın."},
            ["f_signed_ok"]      = new[]{"Gültig signiertes Programm von „{0}“. Startet aus dem Benutzerordner – das ist bei vielen normalen Programmen so (z. B. Spotify, Discord). Nur entfernen, wenn unbekannt.",
                                         "Validly signed program from “{0}”. Starts from the user folder – normal for many apps (e.g. Spotify, Discord). Only remove if unknown.",
                                         "Programma con firma valida di “{0}”. Si avvia dalla cartella utente – normale per molte app (es. Spotify, Discord). Rimuovi solo se sconosciuto.",
                                         "Programa con firma válida de «{0}». Se inicia desde la carpeta de usuario – normal en muchas apps (p. ej. Spotify, Discord). Elimínalo solo si es desconocido.",
                                         "Programme signé valablement par « {0} ». Démarre depuis le dossier utilisateur – normal pour beaucoup d'applications (ex. Spotify, Discord). À supprimer seulement s'il est inconnu.",
                                         "“{0}” tarafından geçerli şekilde imzalanmış program. Kullanıcı klasöründen başlar – birçok normal uygulamada böyledir (ör. Spotify, Discord). Yalnızca tanımıyorsanız kaldırın."},
            ["f_ext_bad"]        = new[]{"Bekannte Adware-/Hijacker-Erweiterung — sollte deinstalliert werden.","Known adware/hijacker extension — should be uninstalled.",
                                         "Estensione adware/hijacker nota — andrebbe disinstallata.","Extensión de adware/secuestrador conocida — debería desinstalarse.",
                                         "Extension adware/pirate connue — à désinstaller.","Bilinen reklam yazılımı/korsan uzantısı — kaldırılmalı."},
            ["f_ext_normal"]     = new[]{"Erweiterung installiert. Wenn unbekannt: prüfen.","Extension installed. If unknown: check it.",
                                         "Estensione installata. Se sconosciuta: verifica.","Extensión instalada. Si es desconocida: revisar.",
                                         "Extension installée. Si inconnue : vérifier.","Uzantı yüklü. Bilinmiyorsa: denetleyin."},
            ["f_hijack_title"]   = new[]{"{0}: Startseiten-Hijack","{0}: start page hijack","{0}: pagina iniziale dirottata",
                                         "{0}: página de inicio secuestrada","{0} : page d'accueil détournée","{0}: başlangıç sayfası ele geçirilmiş"},
            ["f_hijack_desc"]    = new[]{"Verdächtige Startseite gesetzt: {0}","Suspicious start page set: {0}","Impostata pagina iniziale sospetta: {0}",
                                         "Página de inicio sospechosa: {0}","Page d'accueil suspecte définie : {0}",
                                         "Şüpheli başlangıç sayfası ayarlanmış: {0}"},
            ["f_def_policy_title"] = new[]{"Defender per Richtlinie deaktiviert","Defender disabled by policy","Defender disattivato da criterio",
                                         "Defender desactivado por directiva","Defender désactivé par stratégie","Defender ilke ile devre dışı"},
            ["f_def_policy_desc"] = new[]{"Registry-Wert DisableAntiSpyware=1 — Defender ist abgeschaltet. Klassisches Betrüger-Muster.",
                                         "Registry value DisableAntiSpyware=1 — Defender is switched off. A classic scammer pattern.",
                                         "Valore di registro DisableAntiSpyware=1 — Defender è disattivato. Classico schema dei truffatori.",
                                         "Valor de registro DisableAntiSpyware=1 — Defender está apagado. Patrón clásico de estafadores.",
                                         "Valeur de registre DisableAntiSpyware=1 — Defender est désactivé. Schéma classique d'arnaqueur.",
                                         "Kayıt değeri DisableAntiSpyware=1 — Defender kapalı. Klasik dolandırıcı örüntüsü."},
            ["f_def_excl_wide"]  = new[]{"Defender-Ausnahme deckt einen großen/sensiblen Bereich ab (z. B. C:\\, ganzes Benutzerprofil) — extrem verdächtig.",
                                         "Defender exclusion covers a large/sensitive area (e.g. C:\\, the whole user profile) — extremely suspicious.",
                                         "L'esclusione di Defender copre un'area ampia/sensibile (es. C:\\, l'intero profilo utente) — estremamente sospetto.",
                                         "La exclusión de Defender cubre una zona amplia/sensible (p. ej. C:\\, todo el perfil de usuario) — extremadamente sospechoso.",
                                         "L'exclusion Defender couvre une zone large/sensible (ex. C:\\, tout le profil utilisateur) — extrêmement suspect.",
                                         "Defender istisnası geniş/hassas bir alanı kapsıyor (ör. C:\\, tüm kullanıcı profili) — son derece şüpheli."},
            ["f_def_excl_normal"] = new[]{"Defender-Ausnahme. Wenn nicht bewusst gesetzt (Entwickler-Tools, Virenschutz anderer Anbieter): entfernen.",
                                         "Defender exclusion. If not set on purpose (developer tools, third-party antivirus): remove.",
                                         "Esclusione di Defender. Se non impostata di proposito (strumenti di sviluppo, antivirus di terzi): rimuovi.",
                                         "Exclusión de Defender. Si no se puso a propósito (herramientas de desarrollo, antivirus de terceros): eliminar.",
                                         "Exclusion Defender. Si elle n'a pas été définie volontairement (outils de développement, antivirus tiers) : supprimer.",
                                         "Defender istisnası. Bilerek eklenmediyse (geliştirici araçları, başka antivirüs): kaldırın."},
            ["f_def_rt_title"]   = new[]{"Defender-Echtzeitschutz aus","Defender real-time protection off","Protezione in tempo reale di Defender disattivata",
                                         "Protección en tiempo real de Defender desactivada","Protection en temps réel de Defender désactivée",
                                         "Defender gerçek zamanlı koruması kapalı"},
            ["f_def_rt_desc"]    = new[]{"Get-MpComputerStatus meldet AntivirusEnabled={0}, RealTimeProtectionEnabled={1}. Der PC ist ungeschützt — sollte sofort wieder aktiviert werden.",
                                         "Get-MpComputerStatus reports AntivirusEnabled={0}, RealTimeProtectionEnabled={1}. The PC is unprotected — should be re-enabled immediately.",
                                         "Get-MpComputerStatus indica AntivirusEnabled={0}, RealTimeProtectionEnabled={1}. Il PC non è protetto — va riattivato subito.",
                                         "Get-MpComputerStatus indica AntivirusEnabled={0}, RealTimeProtectionEnabled={1}. El PC está desprotegido — debe reactivarse de inmediato.",
                                         "Get-MpComputerStatus indique AntivirusEnabled={0}, RealTimeProtectionEnabled={1}. Le PC n'est pas protégé — à réactiver immédiatement.",
                                         "Get-MpComputerStatus: AntivirusEnabled={0}, RealTimeProtectionEnabled={1}. Bilgisayar korumasız — hemen yeniden etkinleştirilmeli."},
            ["f_hosts_title"]    = new[]{"Hosts-Datei mit aktiven Einträgen ({0})","Hosts file with active entries ({0})","File hosts con voci attive ({0})",
                                         "Archivo hosts con entradas activas ({0})","Fichier hosts avec entrées actives ({0})",
                                         "Etkin girdileri olan hosts dosyası ({0})"},
            ["f_hosts_desc"]     = new[]{"Manipulationen können Banking-Seiten oder Updates umleiten. Die Standard-Hosts-Datei von Windows hat KEINE aktiven Einträge.",
                                         "Tampering can redirect banking sites or updates. The default Windows hosts file has NO active entries.",
                                         "Le manomissioni possono reindirizzare siti bancari o aggiornamenti. Il file hosts standard di Windows NON ha voci attive.",
                                         "Las manipulaciones pueden redirigir webs bancarias o actualizaciones. El archivo hosts estándar de Windows NO tiene entradas activas.",
                                         "Des manipulations peuvent rediriger les sites bancaires ou les mises à jour. Le fichier hosts par défaut de Windows n'a AUCUNE entrée active.",
                                         "Değişiklikler bankacılık sitelerini veya güncellemeleri yönlendirebilir. Windows'un varsayılan hosts dosyasında etkin girdi YOKTUR."},
            ["f_proxy_title"]    = new[]{"System-Proxy aktiv: {0}","System proxy active: {0}","Proxy di sistema attivo: {0}","Proxy del sistema activo: {0}",
                                         "Proxy système actif : {0}","Sistem proxy'si etkin: {0}"},
            ["f_proxy_desc"]     = new[]{"Ein Proxy ist gesetzt. Wird das nicht bewusst genutzt (Firma/VPN), ist das ein typisches Adware-Muster.",
                                         "A proxy is set. If it is not used on purpose (company/VPN), this is a typical adware pattern.",
                                         "È impostato un proxy. Se non usato di proposito (azienda/VPN), è un tipico schema adware.",
                                         "Hay un proxy configurado. Si no se usa a propósito (empresa/VPN), es un patrón típico de adware.",
                                         "Un proxy est défini. S'il n'est pas utilisé volontairement (entreprise/VPN), c'est un schéma typique d'adware.",
                                         "Bir proxy ayarlı. Bilerek kullanılmıyorsa (şirket/VPN), bu tipik bir reklam yazılımı örüntüsüdür."},
            ["f_dns_title"]      = new[]{"DNS auf Adapter „{0}“: {1}","DNS on adapter “{0}”: {1}","DNS sulla scheda “{0}”: {1}","DNS en el adaptador «{0}»: {1}",
                                         "DNS sur la carte « {0} » : {1}","“{0}” bağdaştırıcısında DNS: {1}"},
            ["f_dns_desc"]       = new[]{"Unbekannter externer DNS-Server. Bei Banking-Trojanern eine klassische Pharming-Stelle. Prüfen, ob bewusst gesetzt.",
                                         "Unknown external DNS server. A classic pharming spot for banking trojans. Check whether it was set on purpose.",
                                         "Server DNS esterno sconosciuto. Classico punto di pharming dei trojan bancari. Verifica se è stato impostato di proposito.",
                                         "Servidor DNS externo desconocido. Punto clásico de pharming de troyanos bancarios. Comprueba si se puso a propósito.",
                                         "Serveur DNS externe inconnu. Point classique de pharming des chevaux de Troie bancaires. Vérifiez s'il a été défini volontairement.",
                                         "Bilinmeyen harici DNS sunucusu. Bankacılık truva atlarının klasik pharming noktası. Bilerek ayarlanıp ayarlanmadığını denetleyin."},
            ["f_pup_desc"]       = new[]{"Programm aus der PUP-/Bloatware-Liste (Treffer: „{0}“). Hersteller: {1}.",
                                         "Program from the PUP/bloatware list (match: “{0}”). Publisher: {1}.",
                                         "Programma dalla lista PUP/bloatware (corrispondenza: “{0}”). Editore: {1}.",
                                         "Programa de la lista de PUP/bloatware (coincidencia: «{0}»). Editor: {1}.",
                                         "Programme de la liste PUP/bloatware (correspondance : « {0} »). Éditeur : {1}.",
                                         "PUP/şişirme yazılım listesinden program (eşleşme: “{0}”). Yayıncı: {1}."},
            ["unknown"]          = new[]{"unbekannt","unknown","sconosciuto","desconocido","inconnu","bilinmiyor"},
            ["f_remote_title"]   = new[]{"{0} ist installiert","{0} is installed","{0} è installato","{0} está instalado","{0} est installé","{0} yüklü"},
            ["f_remote_desc"]    = new[]{"Fernwartungs-Tool gefunden. Wenn es nicht selbst installiert wurde: starker Hinweis auf Betrug durch falsche Support-Anrufe — vor dem Entfernen bitte nachfragen.",
                                         "Remote-access tool found. If it was not installed by the user: strong sign of a tech-support scam — please ask before removing it.",
                                         "Trovato strumento di accesso remoto. Se non è stato installato dall'utente: forte indizio di truffa del finto supporto tecnico — chiedi prima di rimuoverlo.",
                                         "Herramienta de acceso remoto encontrada. Si no la instaló el usuario: fuerte indicio de estafa de falso soporte técnico — pregunta antes de eliminarla.",
                                         "Outil d'accès à distance trouvé. S'il n'a pas été installé par l'utilisateur : fort indice d'arnaque au faux support technique — demandez avant de le supprimer.",
                                         "Uzaktan erişim aracı bulundu. Kullanıcı tarafından yüklenmediyse: sahte teknik destek dolandırıcılığının güçlü işareti — kaldırmadan önce sorun."},
            ["f_task_desc"]      = new[]{"Geplanter Task führt eine EXE aus einem User-Schreib-Bereich aus: {0}","Scheduled task runs an EXE from a user-writable location: {0}",
                                         "L'attività pianificata esegue un EXE da un'area scrivibile dall'utente: {0}","La tarea programada ejecuta un EXE desde una zona escribible por el usuario: {0}",
                                         "La tâche planifiée exécute un EXE depuis un emplacement modifiable par l'utilisateur : {0}",
                                         "Zamanlanmış görev, kullanıcının yazabildiği bir konumdaki EXE'yi çalıştırıyor: {0}"},
            ["f_service_title"]  = new[]{"Dienst: {0}","Service: {0}","Servizio: {0}","Servicio: {0}","Service : {0}","Hizmet: {0}"},
            ["f_service_desc"]   = new[]{"Programmpfad in einem User-Schreib-Bereich ({0}). Status: {1}, Start: {2}.",
                                         "Image path in a user-writable location ({0}). State: {1}, start: {2}.",
                                         "Percorso dell'eseguibile in un'area scrivibile dall'utente ({0}). Stato: {1}, avvio: {2}.",
                                         "Ruta del ejecutable en una zona escribible por el usuario ({0}). Estado: {1}, inicio: {2}.",
                                         "Chemin de l'exécutable dans un emplacement modifiable par l'utilisateur ({0}). État : {1}, démarrage : {2}.",
                                         "Program yolu kullanıcının yazabildiği bir konumda ({0}). Durum: {1}, başlangıç: {2}."},
            ["f_exe_title"]      = new[]{"Unsigniertes {0}: {1}","Unsigned {0}: {1}","{0} non firmato: {1}","{0} sin firmar: {1}","{0} non signé : {1}",
                                         "İmzasız {0}: {1}"},
            ["f_exe_desc"]       = new[]{"Ohne Code-Signatur in einem User-Schreib-Bereich, erstellt vor {0} Tagen. Häufiges Muster für den ersten Schritt einer Malware.",
                                         "No code signature, in a user-writable location, created {0} days ago. A common first-stage malware pattern.",
                                         "Senza firma digitale, in un'area scrivibile dall'utente, creato {0} giorni fa. Schema comune della prima fase di un malware.",
                                         "Sin firma de código, en una zona escribible por el usuario, creado hace {0} días. Patrón habitual de la primera fase de un malware.",
                                         "Sans signature de code, dans un emplacement modifiable par l'utilisateur, créé il y a {0} jours. Schéma courant de première étape d'un malware.",
                                         "Kod imzası yok, kullanıcının yazabildiği bir konumda, {0} gün önce oluşturulmuş. Kötü amaçlı yazılımların yaygın ilk aşama örüntüsü."},
            ["f_exe_evidence"]   = new[]{"Größe: {0} B  •  Erstellt: {1}","Size: {0} B  •  Created: {1}","Dimensione: {0} B  •  Creato: {1}",
                                         "Tamaño: {0} B  •  Creado: {1}","Taille : {0} o  •  Créé : {1}","Boyut: {0} B  •  Oluşturulma: {1}"},

            // ---- Cleanup: results / backups ------------------------------
            ["r_unknown_kind"]   = new[]{"Unbekannte Fund-Art","Unknown finding type","Tipo di risultato sconosciuto","Tipo de hallazgo desconocido",
                                         "Type de résultat inconnu","Bilinmeyen bulgu türü"},
            ["r_exception"]      = new[]{"Ausnahme: {0}","Exception: {0}","Eccezione: {0}","Excepción: {0}","Exception : {0}","İstisna: {0}"},
            ["r_missing_origin"] = new[]{"Pfad / Herkunft fehlt","Path / origin missing","Percorso / origine mancante","Falta la ruta / el origen",
                                         "Chemin / origine manquant","Yol / kaynak eksik"},
            ["r_prefs_unreadable"] = new[]{"Browser-Einstellungen nicht lesbar: {0}","Browser preferences not readable: {0}",
                                         "Preferenze del browser non leggibili: {0}","No se pueden leer las preferencias del navegador: {0}",
                                         "Préférences du navigateur illisibles : {0}","Tarayıcı tercihleri okunamıyor: {0}"},
            ["r_origin_gone"]    = new[]{"Eintrag nicht (mehr) gefunden — vermutlich schon weg","Entry not found (anymore) — probably already gone",
                                         "Voce non (più) trovata — probabilmente già rimossa","Entrada no encontrada (ya) — probablemente ya eliminada",
                                         "Entrée introuvable — probablement déjà supprimée","Girdi (artık) bulunamadı — muhtemelen zaten kaldırılmış"},
            ["r_push_blocked"]   = new[]{"Push-Abo blockiert","Push subscription blocked","Notifiche push bloccate","Notificación push bloqueada",
                                         "Notification push bloquée","Anlık bildirim aboneliği engellendi"},
            ["r_write_failed_browser"] = new[]{"Schreiben fehlgeschlagen (Browser läuft?): {0}","Writing failed (browser running?): {0}",
                                         "Scrittura non riuscita (browser aperto?): {0}","Error al escribir (¿navegador abierto?): {0}",
                                         "Échec de l'écriture (navigateur ouvert ?) : {0}","Yazma başarısız (tarayıcı açık mı?): {0}"},
            ["r_ext_path_missing"] = new[]{"Erweiterungs-Pfad fehlt","Extension path missing","Percorso dell'estensione mancante",
                                         "Falta la ruta de la extensión","Chemin de l'extension manquant","Uzantı yolu eksik"},
            ["r_quarantined"]    = new[]{"In Quarantäne verschoben: {0}","Moved to quarantine: {0}","Spostato in quarantena: {0}",
                                         "Movido a cuarentena: {0}","Déplacé en quarantaine : {0}","Karantinaya taşındı: {0}"},
            ["r_move_failed"]    = new[]{"Verschieben fehlgeschlagen: {0}","Moving failed: {0}","Spostamento non riuscito: {0}",
                                         "Error al mover: {0}","Échec du déplacement : {0}","Taşıma başarısız: {0}"},
            ["r_prefs_missing"]  = new[]{"Browser-Einstellungsdatei fehlt","Browser preferences file missing","File delle preferenze del browser mancante",
                                         "Falta el archivo de preferencias del navegador","Fichier de préférences du navigateur manquant",
                                         "Tarayıcı tercih dosyası eksik"},
            ["r_hijack_reset"]   = new[]{"Startseiten-Hijack zurückgesetzt","Start page hijack reset","Dirottamento della pagina iniziale annullato",
                                         "Secuestro de página de inicio restablecido","Détournement de la page d'accueil annulé",
                                         "Başlangıç sayfası ele geçirmesi sıfırlandı"},
            ["r_write_failed"]   = new[]{"Schreiben fehlgeschlagen: {0}","Writing failed: {0}","Scrittura non riuscita: {0}","Error al escribir: {0}",
                                         "Échec de l'écriture : {0}","Yazma başarısız: {0}"},
            ["r_key_gone"]       = new[]{"Registry-Schlüssel existiert nicht mehr","Registry key no longer exists",
                                         "La chiave di registro non esiste più","La clave de registro ya no existe",
                                         "La clé de registre n'existe plus","Kayıt defteri anahtarı artık yok"},
            ["r_run_removed"]    = new[]{"Autostart-Wert entfernt","Autostart value removed","Valore di avvio rimosso","Valor de inicio eliminado",
                                         "Valeur de démarrage supprimée","Otomatik başlatma değeri kaldırıldı"},
            ["r_registry_failed"] = new[]{"Registry-Aktion fehlgeschlagen: {0}","Registry action failed: {0}","Operazione sul registro non riuscita: {0}",
                                         "Error en la acción del registro: {0}","Échec de l'action sur le registre : {0}",
                                         "Kayıt defteri işlemi başarısız: {0}"},
            ["r_link_quarantined"] = new[]{"Verknüpfung in Quarantäne verschoben","Shortcut moved to quarantine","Collegamento spostato in quarantena",
                                         "Acceso directo movido a cuarentena","Raccourci déplacé en quarantaine","Kısayol karantinaya taşındı"},
            ["r_need_admin"]     = new[]{"Administrator-Rechte erforderlich","Administrator rights required","Diritti di amministratore necessari",
                                         "Se necesitan derechos de administrador","Droits d'administrateur requis","Yönetici hakları gerekli"},
            ["r_service_missing"] = new[]{"Dienstname fehlt","Service name missing","Nome del servizio mancante","Falta el nombre del servicio",
                                         "Nom du service manquant","Hizmet adı eksik"},
            ["r_service_done"]   = new[]{"Dienst gestoppt + deaktiviert","Service stopped + disabled","Servizio arrestato + disattivato",
                                         "Servicio detenido + desactivado","Service arrêté + désactivé","Hizmet durduruldu + devre dışı bırakıldı"},
            ["r_action_failed"]  = new[]{"Aktion fehlgeschlagen: {0}","Action failed: {0}","Operazione non riuscita: {0}","La acción falló: {0}",
                                         "Échec de l'action : {0}","İşlem başarısız: {0}"},
            ["r_task_missing"]   = new[]{"Task-Pfad fehlt","Task path missing","Percorso dell'attività mancante","Falta la ruta de la tarea",
                                         "Chemin de la tâche manquant","Görev yolu eksik"},
            ["r_task_done"]      = new[]{"Task deaktiviert","Task disabled","Attività disattivata","Tarea desactivada","Tâche désactivée",
                                         "Görev devre dışı bırakıldı"},
            ["r_no_uninstall_entry"] = new[]{"Kein Deinstallations-Eintrag — bitte manuell entfernen","No uninstall entry — please remove manually",
                                         "Nessuna voce di disinstallazione — rimuovi manualmente","Sin entrada de desinstalación — elimínalo manualmente",
                                         "Pas d'entrée de désinstallation — supprimer manuellement","Kaldırma girdisi yok — lütfen elle kaldırın"},
            ["r_uninstall_not_found"] = new[]{"Deinstallations-Befehl nicht gefunden","Uninstall command not found","Comando di disinstallazione non trovato",
                                         "Comando de desinstalación no encontrado","Commande de désinstallation introuvable","Kaldırma komutu bulunamadı"},
            ["r_uninstaller_started"] = new[]{"Deinstallation gestartet (Fortschritt evtl. sichtbar)","Uninstaller started (progress may be visible)",
                                         "Disinstallazione avviata (avanzamento forse visibile)","Desinstalador iniciado (puede verse el progreso)",
                                         "Désinstallation lancée (progression éventuellement visible)","Kaldırıcı başlatıldı (ilerleme görünebilir)"},
            ["r_uninstaller_started_plain"] = new[]{"Deinstallation gestartet","Uninstaller started","Disinstallazione avviata","Desinstalador iniciado",
                                         "Désinstallation lancée","Kaldırıcı başlatıldı"},
            ["r_no_silent"]      = new[]{" (ohne stillen Modus)"," (no silent mode)"," (senza modalità silenziosa)"," (sin modo silencioso)",
                                         " (sans mode silencieux)"," (sessiz mod yok)"},
            ["r_uninstaller_failed"] = new[]{"Deinstallation konnte nicht gestartet werden: {0}","Uninstaller could not be started: {0}",
                                         "Impossibile avviare la disinstallazione: {0}","No se pudo iniciar el desinstalador: {0}",
                                         "Impossible de lancer la désinstallation : {0}","Kaldırıcı başlatılamadı: {0}"},
            ["r_hosts_done"]     = new[]{"Hosts geleert (Sicherung in Quarantäne)","Hosts cleared (backup in quarantine)",
                                         "Hosts svuotato (copia in quarantena)","Hosts vaciado (copia en cuarentena)",
                                         "Hosts vidé (sauvegarde en quarantaine)","Hosts temizlendi (yedek karantinada)"},
            ["r_hosts_failed"]   = new[]{"Hosts-Aktion fehlgeschlagen: {0}","Hosts action failed: {0}","Operazione su hosts non riuscita: {0}",
                                         "Error en la acción sobre hosts: {0}","Échec de l'action sur hosts : {0}","Hosts işlemi başarısız: {0}"},
            ["r_inet_missing"]   = new[]{"Internet-Einstellungen nicht gefunden","Internet settings not found","Impostazioni Internet non trovate",
                                         "Configuración de Internet no encontrada","Paramètres Internet introuvables","İnternet ayarları bulunamadı"},
            ["r_proxy_done"]     = new[]{"Proxy deaktiviert","Proxy disabled","Proxy disattivato","Proxy desactivado","Proxy désactivé",
                                         "Proxy devre dışı bırakıldı"},
            ["r_adapter_missing"] = new[]{"Netzwerkadapter fehlt","Network adapter missing","Scheda di rete mancante","Falta el adaptador de red",
                                         "Carte réseau manquante","Ağ bağdaştırıcısı eksik"},
            ["r_dns_done"]       = new[]{"DNS auf automatisch (DHCP) zurückgesetzt","DNS reset to automatic (DHCP)","DNS ripristinato su automatico (DHCP)",
                                         "DNS restablecido a automático (DHCP)","DNS remis en automatique (DHCP)",
                                         "DNS otomatiğe (DHCP) sıfırlandı"},
            ["r_ps_exit"]        = new[]{"PowerShell-Rückgabewert {0}","PowerShell exit code {0}","Codice di uscita PowerShell {0}",
                                         "Código de salida de PowerShell {0}","Code de sortie PowerShell {0}","PowerShell çıkış kodu {0}"},
            ["r_dns_failed"]     = new[]{"DNS-Zurücksetzen fehlgeschlagen: {0}","DNS reset failed: {0}","Ripristino DNS non riuscito: {0}",
                                         "Error al restablecer el DNS: {0}","Échec de la réinitialisation DNS : {0}","DNS sıfırlama başarısız: {0}"},
            ["r_no_uninstall_string"] = new[]{"Kein Deinstallations-Befehl","No uninstall command","Nessun comando di disinstallazione",
                                         "Sin comando de desinstalación","Aucune commande de désinstallation","Kaldırma komutu yok"},
            ["r_file_gone"]      = new[]{"Datei existiert nicht mehr","File no longer exists","Il file non esiste più","El archivo ya no existe",
                                         "Le fichier n'existe plus","Dosya artık yok"},
            ["r_def_reenabled"]  = new[]{"Defender-Richtlinie/Echtzeitschutz reaktiviert (Rückgabewert {0})",
                                         "Defender policy/real-time protection re-enabled (exit code {0})",
                                         "Criterio/protezione in tempo reale di Defender riattivati (codice {0})",
                                         "Directiva/protección en tiempo real de Defender reactivadas (código {0})",
                                         "Stratégie/protection en temps réel de Defender réactivées (code {0})",
                                         "Defender ilkesi/gerçek zamanlı koruma yeniden etkinleştirildi (kod {0})"},
            ["r_def_failed"]     = new[]{"Defender-Reaktivierung fehlgeschlagen: {0}","Re-enabling Defender failed: {0}",
                                         "Riattivazione di Defender non riuscita: {0}","Error al reactivar Defender: {0}",
                                         "Échec de la réactivation de Defender : {0}","Defender yeniden etkinleştirilemedi: {0}"},
            ["r_entry_missing"]  = new[]{"Eintrag fehlt","Entry missing","Voce mancante","Falta la entrada","Entrée manquante","Girdi eksik"},
            ["r_key_missing"]    = new[]{"Registry-Schlüssel existiert nicht","Registry key does not exist","La chiave di registro non esiste",
                                         "La clave de registro no existe","La clé de registre n'existe pas","Kayıt defteri anahtarı yok"},
            ["r_excl_removed"]   = new[]{"Defender-Ausnahme entfernt","Defender exclusion removed","Esclusione di Defender rimossa",
                                         "Exclusión de Defender eliminada","Exclusion Defender supprimée","Defender istisnası kaldırıldı"},

            // ---- Cleanup: report file ------------------------------------
            ["rep_file"]         = new[]{"Bericht","Report","Rapporto","Informe","Rapport","Rapor"},
            ["rep_title"]        = new[]{"QuaviTec – Bericht","QuaviTec – Report","QuaviTec – Rapporto",
                                         "QuaviTec – Informe","QuaviTec – Rapport","QuaviTec – Rapor"},
            ["rep_created"]      = new[]{"Erstellt am {0} auf {1} ({2})","Created on {0} on {1} ({2})","Creato il {0} su {1} ({2})",
                                         "Creado el {0} en {1} ({2})","Créé le {0} sur {1} ({2})","{0} tarihinde {1} ({2}) üzerinde oluşturuldu"},
            ["rep_findings"]     = new[]{"Funde ({0})","Findings ({0})","Risultati ({0})","Hallazgos ({0})","Résultats ({0})","Bulgular ({0})"},
            ["rep_none"]         = new[]{"Keine verdächtigen Einträge gefunden.","No suspicious entries found.","Nessuna voce sospetta trovata.",
                                         "No se encontraron entradas sospechosas.","Aucune entrée suspecte trouvée.","Şüpheli girdi bulunamadı."},
            ["th_risk"]          = new[]{"Risiko","Risk","Rischio","Riesgo","Risque","Risk"},
            ["th_what"]          = new[]{"Was","What","Cosa","Qué","Quoi","Ne"},
            ["th_where"]         = new[]{"Wo","Where","Dove","Dónde","Où","Nerede"},
            ["th_desc"]          = new[]{"Beschreibung","Description","Descrizione","Descripción","Description","Açıklama"},
            ["rep_actions"]      = new[]{"Aktionen ({0})","Actions ({0})","Azioni ({0})","Acciones ({0})","Actions ({0})","İşlemler ({0})"},
            ["th_status"]        = new[]{"Status","Status","Stato","Estado","Statut","Durum"},
            ["th_result"]        = new[]{"Ergebnis","Result","Esito","Resultado","Résultat","Sonuç"},
            ["rep_ok"]           = new[]{"OK","OK","OK","OK","OK","TAMAM"},
            ["rep_fail"]         = new[]{"FEHLER","FAILED","ERRORE","ERROR","ÉCHEC","HATA"},
            ["rep_quarantine"]   = new[]{"Quarantäne-Ordner:","Quarantine folder:","Cartella di quarantena:","Carpeta de cuarentena:",
                                         "Dossier de quarantaine :","Karantina klasörü:"},
            ["rep_system"]       = new[]{"System","System","Sistema","Sistema","Système","Sistem"},
            ["rep_winver"]       = new[]{"Windows-Version","Windows version","Versione di Windows","Versión de Windows","Version de Windows",
                                         "Windows sürümü"},
            ["rep_computer"]     = new[]{"Computername","Computer name","Nome computer","Nombre del equipo","Nom de l'ordinateur","Bilgisayar adı"},
            ["rep_user"]         = new[]{"Benutzer","User","Utente","Usuario","Utilisateur","Kullanıcı"},
            ["rep_version"]      = new[]{"Power-Eraser-Version","Power Eraser version","Versione di Power Eraser","Versión de Power Eraser",
                                         "Version de Power Eraser","Power Eraser sürümü"},
        };
    }
}
