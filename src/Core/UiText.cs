/*
 * Maps English interface text to Spanish or French, picking the target table from a language code.
 * The English is returned unchanged for English, for any other code, or when no rule applies.
 * Translate first looks for the whole text as a key in the chosen table, first exactly and then
 * ignoring letter case. Text that misses the table goes to TranslatePrefix. It swaps at most one
 * leading English prefix and then replaces every listed English fragment wherever it occurs, so
 * messages with numbers or details appended still come out translated.
 */
namespace FD2Configuration.Core;

/// <summary>
/// Localizable strings are defined once and resolved by the active interface
/// language. Dynamic prefixes keep per-channel text grammatically sensible.
/// </summary>
public static class UiText
{
    /// <summary>
    /// Resolves text in three stages that stop at the first success: the early return for empty
    /// text or English, the whole-phrase lookup in the Spanish or French table, then the prefix and
    /// part rules. For example, "Save" with "fr" hits the table and yields "Enregistrer". "Channel
    /// 4" with "es" misses the table, and TranslatePrefix turns it into "Canal 4".
    /// </summary>
    public static string Translate(string text, string language)
    {
        // Language must be non-null, since Equals is called on it. The code comparison is ordinal
        // and ignores case, so "EN" and "En" also count as English.
        if (string.IsNullOrEmpty(text) || language.Equals("en", StringComparison.OrdinalIgnoreCase))
        {
            // Null and empty text come back as they are, before any table is touched, so the later
            // steps always work on a non-empty string.
            return text;
        }

        // Only the exact codes "es" and "fr" select a table. A regional code such as "es-MX" or
        // "fr-CA" matches neither and yields null.
        var dictionary = language.Equals("es", StringComparison.OrdinalIgnoreCase) ? Spanish
                       : language.Equals("fr", StringComparison.OrdinalIgnoreCase) ? French
                       : null;
        if (dictionary is null)
        {
            // Any language other than English, Spanish or French ends here, and the English text
            // is shown as is.
            return text;
        }
        // A whole-phrase entry takes precedence over the prefix and part rules. An entry in the
        // same letter case wins, so "No" and "NO" keep their own translations; failing that, case
        // is ignored.
        var translated = dictionary.TryGetValue(text, out string? exact)
            ? exact
            : dictionary.FirstOrDefault(entry => entry.Key.Equals(text, StringComparison.OrdinalIgnoreCase)).Value;
        // When the exact lookup misses and no key matches ignoring case, FirstOrDefault returns a
        // default pair whose Value is null, which sends the text on to TranslatePrefix. For "no",
        // which exists only as the case variants "No" and "NO", whichever of those the enumeration
        // meets first is used. Checking the table before the prefix rules matters for phrases like
        // "Channel Settings", which would otherwise match the "Channel " prefix and become "Canal
        // Settings".
        return translated ?? TranslatePrefix(text, language);
    }

    /// <summary>
    /// Handles text built from English pieces in two passes. The prefix pass replaces at most one
    /// leading phrase, then the parts pass replaces every listed fragment anywhere in the result.
    /// It is reached only from Translate with "es" or "fr", so in both passes any language that is
    /// not "fr" is treated as Spanish.
    /// </summary>
    private static string TranslatePrefix(string text, string language)
    {
        (string English, string Spanish, string French)[] prefixes =
        {
            ("POS Row ", "Fila POS ", "Ligne POS "),
            ("Channel ", "Canal ", "Canal "),
            ("Position ", "Posición ", "Position "),
            ("Reader Channel ", "Canal de lectores ", "Canal de lecteurs "),
            ("Reader ", "Lector ", "Lecteur "),
            ("Price Sign Channel ", "Canal de letrero de precios ", "Canal de panneau de prix "),
            ("Configuration not saved: ", "No se guardó la configuración: ", "Configuration non enregistrée : "),
            ("Configuration not loaded: ", "No se cargó la configuración: ", "Configuration non chargée : "),
            ("Selected Lantronix device ", "Dispositivo Lantronix seleccionado ", "Appareil Lantronix sélectionné "),
            ("No Lantronix devices responded.", "Ningún dispositivo Lantronix respondió.", "Aucun appareil Lantronix n’a répondu."),
            ("Discovered ", "Encontrados ", "Appareils trouvés : "),
            ("Lantronix discovery failed: ", "Falló la búsqueda de Lantronix: ", "Échec de la recherche Lantronix : "),
            ("Lantronix IP assignment failed: ", "Falló la asignación de IP de Lantronix: ", "Échec de l’attribution IP Lantronix : ")
        };
        // Starts as the untranslated text so that the parts pass still runs when no prefix
        // matches. Validation messages such as "Dispenser channel 2: ..." begin with none of the
        // listed prefixes and rely on this.
        string translated = text;
        // Entries are tried in array order and the first match wins, so "Reader Channel " must
        // stay ahead of "Reader ". Otherwise "Reader Channel 3" would become "Lector Channel 3"
        // instead of "Canal de lectores 3". Matching ignores case, so "channel 2" also takes the
        // "Channel " entry.
        foreach ((string prefix, string spanish, string french) in prefixes)
        {
            // Some entries are whole sentences, such as "No Lantronix devices responded.". That
            // message is translated through this pass even when more text follows it.
            if (text.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            {
                // Only the prefix is replaced, and the remainder is kept as written. The slice
                // uses the English prefix length, which equals the matched length because an
                // ordinal case-insensitive match compares character by character. For instance,
                // "Configuration not loaded: bad file" in French becomes "Configuration non
                // chargée : bad file".
                translated = (language.Equals("fr", StringComparison.OrdinalIgnoreCase) ? french : spanish)
                    + text[prefix.Length..];
                // Stopping at the first match keeps a second prefix from being applied to the
                // already translated start of the string.
                break;
            }
        }

        // Validation messages are built from reusable English parts.
        (string English, string Spanish, string French)[] parts =
        {
            ("Dispenser channel ", "Canal de surtidores ", "Canal de distributeurs "),
            ("Price sign channel ", "Canal de letrero de precios ", "Canal de panneau de prix "),
            ("drive-away force-stop seconds must be from 0 through 86400.",
                "los segundos de parada por abandono deben estar entre 0 y 86400.",
                "les secondes d’arrêt anti-abandon doivent être comprises entre 0 et 86400."),
            ("channel ID must be from 1 through 99.",
                "el ID del canal debe estar entre 1 y 99.",
                "l’ID du canal doit être compris entre 1 et 99."),
            ("channel ID is duplicated.", "el ID del canal está duplicado.", "l’ID du canal est dupliqué."),
            ("IP address is invalid.", "la dirección IP no es válida.", "l’adresse IP n’est pas valide."),
            ("TCP port must be from 1 through 65535.", "el puerto TCP debe estar entre 1 y 65535.", "le port TCP doit être compris entre 1 et 65535."),
            ("serial port is required.", "se requiere un puerto serial.", "un port série est requis."),
            ("communication type must be Serial or Ethernet.", "el tipo de comunicación debe ser Serial o Ethernet.", "le type de communication doit être Série ou Ethernet."),
            ("Lantronix device(s).", "dispositivo(s) Lantronix.", "appareil(s) Lantronix."),
            ("Legacy/unverified driver", "Controlador heredado/no verificado", "Pilote hérité/non vérifié"),
            ("configuration can be loaded, but saving is blocked", "la configuración puede cargarse, pero no guardarse", "la configuration peut être chargée, mais pas enregistrée")
        };
        // Every part is applied in turn, with no early exit, so one message can receive several
        // replacements. "Discovered 3 Lantronix device(s)." in Spanish first gets "Encontrados "
        // from the prefix pass and then "dispositivo(s) Lantronix." here, giving "Encontrados 3
        // dispositivo(s) Lantronix.". Likewise, "Dispenser channel 2: channel ID is duplicated."
        // becomes "Canal de surtidores 2: el ID del canal está duplicado.".
        foreach ((string english, string spanish, string french) in parts)
        {
            // Replacement ignores case, so a capitalised fragment such as "Channel ID must be from
            // 1 through 99." is also found. The inserted text always has the table's own casing,
            // whatever case the matched English had.
            translated = translated.Replace(
                english,
                language.Equals("fr", StringComparison.OrdinalIgnoreCase) ? french : spanish,
                StringComparison.OrdinalIgnoreCase);
        }
        // When neither pass matched anything, this is still the original English text, and the
        // interface shows it untranslated.
        return translated;
    }

    /// <summary>
    /// Keys are matched ordinally, and without case when no key has the text's own case, so the
    /// lookup key must equal the whole English phrase apart from letter case. Text with a number or
    /// a detail appended misses this table and goes to TranslatePrefix.
    /// </summary>
    private static readonly Dictionary<string, string> Spanish = new(StringComparer.Ordinal)
    {
        ["FD2 Configuration"] = "Configuración de FD2", ["Language:"] = "Idioma:", ["Save"] = "Guardar", ["Load"] = "Cargar", ["Help"] = "Ayuda",
        ["Dispensers"] = "Surtidores", ["Readers"] = "Lectores", ["Price Signs"] = "Letreros de precios", ["Carwash"] = "Lavado", ["Lantronix"] = "Lantronix",
        ["Add POS Row"] = "Agregar fila POS", ["Remove Last POS Row"] = "Eliminar última fila POS", ["Add Channel"] = "Agregar canal", ["Remove Channel"] = "Eliminar canal",
        ["Positions:"] = "Posiciones:", ["Add Positions"] = "Agregar posiciones", ["Add Reader Channel"] = "Agregar canal de lectores", ["Remove Reader Channel"] = "Eliminar canal de lectores",
        ["Readers:"] = "Lectores:", ["Add Readers"] = "Agregar lectores", ["Add ATG"] = "Agregar ATG", ["Remove Last ATG"] = "Eliminar último ATG",
        ["Tanks:"] = "Tanques:", ["Set Tanks"] = "Definir tanques", ["Add Price Sign"] = "Agregar letrero", ["Remove Last Price Sign"] = "Eliminar último letrero",
        ["Carwash is under development."] = "La configuración de lavado está en desarrollo.", ["Network Interface:"] = "Interfaz de red:", ["Discover"] = "Buscar",
        ["New IP:"] = "IP nueva:", ["Mask:"] = "Máscara:", ["Gateway:"] = "Puerta de enlace:", ["Assign IP"] = "Asignar IP",
        ["Channel Settings"] = "Configuración del canal", ["Fueling Positions"] = "Posiciones de carga", ["Dispenser Channels"] = "Canales de surtidores", ["Reader Channels"] = "Canales de lectores", ["Tanks"] = "Tanques",
        ["No fueling positions have been added for this channel."] = "No se han agregado posiciones de carga a este canal.", ["No dispenser channels have been added."] = "No se han agregado canales de surtidores.",
        ["No readers have been added for this channel."] = "No se han agregado lectores a este canal.", ["No reader channels have been added."] = "No se han agregado canales de lectores.",
        ["No ATG channels have been added."] = "No se han agregado canales ATG.", ["No tanks have been added for this ATG."] = "No se han agregado tanques a este ATG.",
        ["No price sign channels have been added."] = "No se han agregado canales de letreros de precios.", ["Comm Type"] = "Tipo de comunicación", ["Protocol"] = "Protocolo", ["Port"] = "Puerto", ["IP Address"] = "Dirección IP",
        ["Volume DP"] = "Decimales de volumen", ["Dollar DP"] = "Decimales de importe", ["PPU DP"] = "Decimales de PPU", ["Drive-Away Stop (sec, 0=off)"] = "Parada por abandono (seg, 0=apagado)",
        ["No"] = "N.º", ["ID"] = "ID", ["Channel ID"] = "ID del canal", ["Tank ID"] = "ID del tanque", ["Baud"] = "Baudios", ["Parity"] = "Paridad", ["Data Bits"] = "Bits de datos", ["Stop Bits"] = "Bits de parada",
        ["Model"] = "Modelo", ["MODEL"] = "MODELO", ["# of PPU Displays"] = "N.º de pantallas PPU", ["7 Digit Auth"] = "Autorización de 7 dígitos", ["Sale Capture Mode"] = "Modo de captura de venta", ["MOP Buttons"] = "Botones de forma de pago",
        ["Use Dispenser DP Settings"] = "Usar decimales del surtidor", ["Channel Speed"] = "Velocidad del canal", ["SFC (Special Function Commands)"] = "SFC (comandos de función especial)", ["Digit Mode"] = "Modo de dígitos", ["PPU x10"] = "PPU x10", ["Hose Test"] = "Prueba de manguera",
        ["Gallons/Liters"] = "Galones/Litros", ["Terminal Serial Number"] = "Número de serie del terminal", ["Auth Code"] = "Código de autorización", ["API Base URL"] = "URL base de API", ["PRESETTYPE"] = "Tipo de preselección", ["DIGITPRESET"] = "Dígitos de preselección",
        ["Auto-complete test EMV"] = "Completar automáticamente EMV de prueba", ["Manual fallback key"] = "Tecla de captura manual", ["Fallback key ID"] = "ID de tecla manual", ["Fallback key text"] = "Texto de tecla manual", ["Cancel key ID"] = "ID de tecla cancelar",
        ["Cancel key text"] = "Texto de tecla cancelar", ["QUICKCHIP"] = "QUICKCHIP", ["Ethernet"] = "Ethernet", ["Serial"] = "Serial", ["None"] = "Ninguna", ["Odd"] = "Impar", ["Even"] = "Par", ["YES"] = "SÍ", ["NO"] = "NO",
        ["Modular"] = "Modular", ["Legacy"] = "Heredado", ["Standard"] = "Estándar", ["Gallons"] = "Galones", ["Liters"] = "Litros", ["Dollar"] = "Dinero", ["Volume"] = "Volumen",
        ["Pulse Counts (calculated amounts)"] = "Conteo de pulsos (importes calculados)", ["BCD Money/Volume (Sales Data)"] = "Dinero/volumen BCD (datos de venta)", ["1-Handle SPD"] = "SPD de 1 manija", ["1-Handle SPD (6000 Series)"] = "SPD de 1 manija (serie 6000)",
        ["1-Handle Blender (3+0)"] = "Mezclador de 1 manija (3+0)", ["2-Handle Blender (3+1)"] = "Mezclador de 2 manijas (3+1)", ["3-Handle MPD"] = "MPD de 3 manijas", ["3-Handle MPD (8000 Series)"] = "MPD de 3 manijas (serie 8000)",
        ["162 (Mechanical)"] = "162 (mecánico)", ["262 (incl. Kraus emulation)"] = "262 (incluye emulación Kraus)", ["TCS Blender"] = "Mezclador TCS", ["TCS Variable Blender"] = "Mezclador variable TCS",
        ["Generic (supported)"] = "Genérico (compatible)", ["Novyc (supported)"] = "Novyc (compatible)", ["Bever (supported)"] = "Bever (compatible)", ["Daktronics (supported)"] = "Daktronics (compatible)", ["Everbrite (supported)"] = "Everbrite (compatible)",
        ["Numeritex (legacy)"] = "Numeritex (heredado)", ["Gilbarco / Passport Compatible (supported)"] = "Compatible con Gilbarco / Passport (compatible)", ["PWM (supported)"] = "PWM (compatible)", ["Skyline (supported)"] = "Skyline (compatible)", ["Verifone Compatible (supported)"] = "Compatible con Verifone (compatible)",
        ["Ready."] = "Listo.", ["Configuration saved."] = "Configuración guardada.", ["Save Configuration File"] = "Guardar archivo de configuración", ["Load Configuration File"] = "Cargar archivo de configuración",
        ["Configuration loaded."] = "Configuración cargada.", ["Help file not found."] = "No se encontró el archivo de ayuda.", ["Select a dispenser channel first."] = "Seleccione primero un canal de surtidores.",
        ["Select a reader channel first."] = "Seleccione primero un canal de lectores.", ["Select a network interface."] = "Seleccione una interfaz de red.", ["Select a Lantronix device first."] = "Seleccione primero un dispositivo Lantronix.",
        ["New IP, mask, or gateway is invalid."] = "La IP nueva, la máscara o la puerta de enlace no es válida.", ["Reading Lantronix configuration."] = "Leyendo la configuración de Lantronix.",
        ["Device did not respond to config read."] = "El dispositivo no respondió a la lectura de configuración.", ["Sending Lantronix IP change."] = "Enviando el cambio de IP a Lantronix.",
        ["IP change sent. Discover again after the device applies it."] = "Cambio de IP enviado. Vuelva a buscar después de que el dispositivo lo aplique.", ["Add an ATG first."] = "Agregue primero un ATG."
    };

    /// <summary>
    /// French uses the same whole-phrase keys and matching as the Spanish table.
    /// An English phrase missing here falls back to the prefix and part rules, and if none of them
    /// match it is shown in English.
    /// </summary>
    private static readonly Dictionary<string, string> French = new(StringComparer.Ordinal)
    {
        ["FD2 Configuration"] = "Configuration FD2", ["Language:"] = "Langue :", ["Save"] = "Enregistrer", ["Load"] = "Charger", ["Help"] = "Aide",
        ["Dispensers"] = "Distributeurs", ["Readers"] = "Lecteurs", ["Price Signs"] = "Panneaux de prix", ["Carwash"] = "Lavage", ["Add POS Row"] = "Ajouter une ligne POS",
        ["Remove Last POS Row"] = "Supprimer la dernière ligne POS", ["Add Channel"] = "Ajouter un canal", ["Remove Channel"] = "Supprimer le canal", ["Positions:"] = "Positions :", ["Add Positions"] = "Ajouter les positions",
        ["Add Reader Channel"] = "Ajouter un canal de lecteurs", ["Remove Reader Channel"] = "Supprimer le canal de lecteurs", ["Readers:"] = "Lecteurs :", ["Add Readers"] = "Ajouter les lecteurs", ["Add ATG"] = "Ajouter un ATG",
        ["Remove Last ATG"] = "Supprimer le dernier ATG", ["Tanks:"] = "Cuves :", ["Set Tanks"] = "Définir les cuves", ["Add Price Sign"] = "Ajouter un panneau", ["Remove Last Price Sign"] = "Supprimer le dernier panneau",
        ["Carwash is under development."] = "La configuration du lavage est en cours de développement.", ["Network Interface:"] = "Interface réseau :", ["Discover"] = "Rechercher", ["New IP:"] = "Nouvelle IP :", ["Mask:"] = "Masque :", ["Gateway:"] = "Passerelle :", ["Assign IP"] = "Attribuer l’IP",
        ["Channel Settings"] = "Paramètres du canal", ["Fueling Positions"] = "Positions de distribution", ["Dispenser Channels"] = "Canaux de distributeurs", ["Reader Channels"] = "Canaux de lecteurs", ["Tanks"] = "Cuves",
        ["No fueling positions have been added for this channel."] = "Aucune position de distribution n’a été ajoutée à ce canal.", ["No dispenser channels have been added."] = "Aucun canal de distributeurs n’a été ajouté.",
        ["No readers have been added for this channel."] = "Aucun lecteur n’a été ajouté à ce canal.", ["No reader channels have been added."] = "Aucun canal de lecteurs n’a été ajouté.", ["No ATG channels have been added."] = "Aucun canal ATG n’a été ajouté.",
        ["No tanks have been added for this ATG."] = "Aucune cuve n’a été ajoutée à cet ATG.", ["No price sign channels have been added."] = "Aucun canal de panneau de prix n’a été ajouté.", ["Comm Type"] = "Type de communication",
        ["Protocol"] = "Protocole", ["Port"] = "Port", ["IP Address"] = "Adresse IP", ["Volume DP"] = "Décimales du volume", ["Dollar DP"] = "Décimales du montant", ["PPU DP"] = "Décimales du PPU",
        ["Drive-Away Stop (sec, 0=off)"] = "Arrêt anti-abandon (s, 0=désactivé)", ["No"] = "N°", ["ID"] = "ID", ["Channel ID"] = "ID du canal", ["Tank ID"] = "ID de la cuve", ["Baud"] = "Débit", ["Parity"] = "Parité",
        ["Data Bits"] = "Bits de données", ["Stop Bits"] = "Bits d’arrêt", ["Model"] = "Modèle", ["MODEL"] = "MODÈLE", ["# of PPU Displays"] = "Nombre d’afficheurs PPU", ["7 Digit Auth"] = "Autorisation à 7 chiffres",
        ["Sale Capture Mode"] = "Mode de capture de vente", ["MOP Buttons"] = "Boutons de paiement", ["Use Dispenser DP Settings"] = "Utiliser les décimales du distributeur", ["Channel Speed"] = "Vitesse du canal",
        ["SFC (Special Function Commands)"] = "SFC (commandes de fonction spéciale)", ["Digit Mode"] = "Mode de chiffres", ["PPU x10"] = "PPU x10", ["Hose Test"] = "Test du flexible", ["Gallons/Liters"] = "Gallons/Litres",
        ["Terminal Serial Number"] = "Numéro de série du terminal", ["Auth Code"] = "Code d’autorisation", ["API Base URL"] = "URL de base de l’API", ["PRESETTYPE"] = "Type de présélection", ["DIGITPRESET"] = "Chiffres de présélection",
        ["Auto-complete test EMV"] = "Terminer automatiquement le test EMV", ["Manual fallback key"] = "Touche de saisie manuelle", ["Fallback key ID"] = "ID de la touche manuelle", ["Fallback key text"] = "Texte de la touche manuelle", ["Cancel key ID"] = "ID de la touche Annuler",
        ["Cancel key text"] = "Texte de la touche Annuler", ["QUICKCHIP"] = "QUICKCHIP", ["Ethernet"] = "Ethernet", ["Serial"] = "Série", ["None"] = "Aucune", ["Odd"] = "Impaire", ["Even"] = "Paire", ["YES"] = "OUI", ["NO"] = "NON", ["Modular"] = "Modulaire", ["Legacy"] = "Hérité", ["Standard"] = "Standard", ["Gallons"] = "Gallons", ["Liters"] = "Litres", ["Dollar"] = "Montant", ["Volume"] = "Volume",
        ["Pulse Counts (calculated amounts)"] = "Comptage d’impulsions (montants calculés)", ["BCD Money/Volume (Sales Data)"] = "Montant/volume BCD (données de vente)", ["1-Handle SPD"] = "SPD à 1 poignée", ["1-Handle SPD (6000 Series)"] = "SPD à 1 poignée (série 6000)",
        ["1-Handle Blender (3+0)"] = "Mélangeur à 1 poignée (3+0)", ["2-Handle Blender (3+1)"] = "Mélangeur à 2 poignées (3+1)", ["3-Handle MPD"] = "MPD à 3 poignées", ["3-Handle MPD (8000 Series)"] = "MPD à 3 poignées (série 8000)",
        ["162 (Mechanical)"] = "162 (mécanique)", ["262 (incl. Kraus emulation)"] = "262 (avec émulation Kraus)", ["TCS Blender"] = "Mélangeur TCS", ["TCS Variable Blender"] = "Mélangeur variable TCS", ["Generic (supported)"] = "Générique (pris en charge)",
        ["Novyc (supported)"] = "Novyc (pris en charge)", ["Bever (supported)"] = "Bever (pris en charge)", ["Daktronics (supported)"] = "Daktronics (pris en charge)", ["Everbrite (supported)"] = "Everbrite (pris en charge)",
        ["Numeritex (legacy)"] = "Numeritex (hérité)", ["Gilbarco / Passport Compatible (supported)"] = "Compatible Gilbarco / Passport (pris en charge)", ["PWM (supported)"] = "PWM (pris en charge)", ["Skyline (supported)"] = "Skyline (pris en charge)", ["Verifone Compatible (supported)"] = "Compatible Verifone (pris en charge)",
        ["Ready."] = "Prêt.", ["Configuration saved."] = "Configuration enregistrée.", ["Save Configuration File"] = "Enregistrer le fichier de configuration", ["Load Configuration File"] = "Charger le fichier de configuration",
        ["Configuration loaded."] = "Configuration chargée.", ["Help file not found."] = "Fichier d’aide introuvable.", ["Select a dispenser channel first."] = "Sélectionnez d’abord un canal de distributeurs.",
        ["Select a reader channel first."] = "Sélectionnez d’abord un canal de lecteurs.", ["Select a network interface."] = "Sélectionnez une interface réseau.", ["Select a Lantronix device first."] = "Sélectionnez d’abord un appareil Lantronix.",
        ["New IP, mask, or gateway is invalid."] = "La nouvelle IP, le masque ou la passerelle n’est pas valide.", ["Reading Lantronix configuration."] = "Lecture de la configuration Lantronix.",
        ["Device did not respond to config read."] = "L’appareil n’a pas répondu à la lecture de configuration.", ["Sending Lantronix IP change."] = "Envoi du changement d’IP à Lantronix.",
        ["IP change sent. Discover again after the device applies it."] = "Changement d’IP envoyé. Relancez la recherche après son application.", ["Add an ATG first."] = "Ajoutez d’abord un ATG."
    };
}
