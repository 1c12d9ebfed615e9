/*
 * Defines the pieces of a paging protocol layer: a character translator, shared numeric codes, a
 * message record and two abstract protocol base classes. CCharacterSet fills a static 128-entry
 * table on its first construction, and ConvertMessage rewrites each character of a string to the
 * code its table entry pairs it with, leaving unlisted characters alone. CMessage holds one item
 * with its target fields and result fields. CProtocol and CInternalProtocol hold per-connection
 * settings and session state, and concrete subclasses supply HandleData and Initialize. Constants
 * gathers status, error, option, session-step and control-character codes as named integers.
 */
namespace TAPProtocol {
    
    
    /// <summary>
    /// Translates text into the character codes of a 128-slot table. The table is static, so every
    /// instance shares one copy.
    /// </summary>
    public class CCharacterSet {
        
        /// <summary>
        /// Size of the table and the bound of the lookup loop in ConvertMessage. Both the fill and
        /// the search assume exactly this many entries, indices 0 to 127.
        /// </summary>
        public const int ASCIICHARS = 128;
        
        /// <summary>
        /// Shared by all instances and null until the first constructor call. Each element pairs an
        /// input character with the code that replaces it.
        /// </summary>
        private static alphacharset[] m_tapcharset;
        
        /// <summary>
        /// Builds the table only while it is still null, so later instances reuse the one filled by
        /// the first. Because ConvertMessage is an instance method, the table has always been built
        /// before it can run.
        /// </summary>
        public CCharacterSet() {
            if ((m_tapcharset == null)) {
                this.InitTapCharSet();
            }
        }
        
        /// <summary>
        /// Allocates a new array and sets every index from 0 to 127 explicitly. In most printable
        /// slots the character and its code are equal; index 65 maps 'A' to 65. Many slots instead
        /// pair a code with another character: index 1 maps '£' to 1 and index 91 maps 'Ä' to 91.
        /// Those characters are rewritten, while the characters normally found at those codes have
        /// no entry and pass through unchanged.
        /// </summary>
        private void InitTapCharSet() {
            m_tapcharset = new alphacharset[ASCIICHARS];
            m_tapcharset[0/*0*/].ch = '\0';
            m_tapcharset[0/*0*/].asciicode = 0; // 00h,  $00
            m_tapcharset[1/*1*/].ch = '£';
            m_tapcharset[1/*1*/].asciicode = 1; // 01h,  $01
            m_tapcharset[2/*2*/].ch = '\u0002';
            m_tapcharset[2/*2*/].asciicode = 2; // 02h,  $02
            m_tapcharset[3/*3*/].ch = '¥';
            m_tapcharset[3/*3*/].asciicode = 3; // 03h,  $03
            m_tapcharset[4/*4*/].ch = 'è';
            m_tapcharset[4/*4*/].asciicode = 4; // 04h,  $04
            m_tapcharset[5/*5*/].ch = 'é';
            m_tapcharset[5/*5*/].asciicode = 5; // 05h,  $05
            m_tapcharset[6/*6*/].ch = 'ù';
            m_tapcharset[6/*6*/].asciicode = 6; // 06h,  $06
            m_tapcharset[7/*7*/].ch = 'ì';
            m_tapcharset[7/*7*/].asciicode = 7; // 07h,  $07
            m_tapcharset[8/*8*/].ch = 'ò';
            m_tapcharset[8/*8*/].asciicode = 8; // 08h,  $08
            m_tapcharset[9/*9*/].ch = 'Ç';
            m_tapcharset[9/*9*/].asciicode = 9; // 09h,  $09
            // This slot breaks the index-equals-code pattern. A line feed in the input is
            // rewritten to 32, the same code that the space at index 32 produces, and no entry in
            // the table yields code 10.
            m_tapcharset[10/*10*/].ch = '\n';
            m_tapcharset[10/*10*/].asciicode = 32;
            m_tapcharset[11/*11*/].ch = 'Ø';
            m_tapcharset[11/*11*/].asciicode = 11; // 0Bh,  $0B
            m_tapcharset[12/*12*/].ch = 'ø';
            m_tapcharset[12/*12*/].asciicode = 12; // 0Ch,  $0C
            m_tapcharset[13/*13*/].ch = '\r';
            m_tapcharset[13/*13*/].asciicode = 13; // 0Dh,  $0D
            m_tapcharset[14/*14*/].ch = 'Å';
            m_tapcharset[14/*14*/].asciicode = 14; // 0Eh,  $0E
            m_tapcharset[15/*15*/].ch = 'å';
            m_tapcharset[15/*15*/].asciicode = 15; // 0Fh,  $0F
            // Indices 16 to 27 pair each control character with its own value, so these characters
            // come out of ConvertMessage unchanged. The same holds for slots 0, 2, 13 and 30.
            m_tapcharset[16/*16*/].ch = '\u0010';
            m_tapcharset[16/*16*/].asciicode = 0x10;
            m_tapcharset[17/*17*/].ch = '\u0011';
            m_tapcharset[17/*17*/].asciicode = 0x11;
            m_tapcharset[18/*18*/].ch = '\u0012';
            m_tapcharset[18/*18*/].asciicode = 0x12;
            m_tapcharset[19/*19*/].ch = '\u0013';
            m_tapcharset[19/*19*/].asciicode = 0x13;
            m_tapcharset[20/*20*/].ch = '\u0014';
            m_tapcharset[20/*20*/].asciicode = 0x14;
            m_tapcharset[21/*21*/].ch = '\u0015';
            m_tapcharset[21/*21*/].asciicode = 0x15;
            m_tapcharset[22/*22*/].ch = '\u0016';
            m_tapcharset[22/*22*/].asciicode = 0x16;
            m_tapcharset[23/*23*/].ch = '\u0017';
            m_tapcharset[23/*23*/].asciicode = 0x17;
            m_tapcharset[24/*24*/].ch = '\u0018';
            m_tapcharset[24/*24*/].asciicode = 0x18;
            m_tapcharset[25/*25*/].ch = '\u0019';
            m_tapcharset[25/*25*/].asciicode = 0x19;
            m_tapcharset[26/*26*/].ch = '\u001A';
            m_tapcharset[26/*26*/].asciicode = 0x1A;
            m_tapcharset[27/*27*/].ch = '\u001B';
            m_tapcharset[27/*27*/].asciicode = 0x1B;
            // Slots 28, 29 and 31 carry letters in place of control characters, while slot 30
            // keeps its own control character.
            m_tapcharset[28/*28*/].ch = 'Æ';
            m_tapcharset[28/*28*/].asciicode = 28; // 1Ch,  $1C
            m_tapcharset[29/*29*/].ch = 'æ';
            m_tapcharset[29/*29*/].asciicode = 29; // 1Dh,  $1D
            m_tapcharset[30/*30*/].ch = '\u001E';
            m_tapcharset[30/*30*/].asciicode = 30; // 1Eh,  $1E
            m_tapcharset[31/*31*/].ch = 'ß';
            m_tapcharset[31/*31*/].asciicode = 31; // 1Fh,  $1F
            // Slots 32 to 90 map the printable range to itself, including space, punctuation,
            // digits and upper-case letters. Slots 97 to 122 do the same for lower-case letters.
            m_tapcharset[32/*32*/].ch = ' ';
            m_tapcharset[32/*32*/].asciicode = 32; // 20h,  $20
            m_tapcharset[33/*33*/].ch = '!';
            m_tapcharset[33/*33*/].asciicode = 33; // 21h,  $21
            m_tapcharset[34/*34*/].ch = '"';
            m_tapcharset[34/*34*/].asciicode = 34; // 22h,  $22
            m_tapcharset[35/*35*/].ch = '#';
            m_tapcharset[35/*35*/].asciicode = 35; // 23h,  $23
            m_tapcharset[36/*36*/].ch = '$';
            m_tapcharset[36/*36*/].asciicode = 36; // 24h,  $24
            m_tapcharset[37/*37*/].ch = '%';
            m_tapcharset[37/*37*/].asciicode = 37; // 25h,  $25
            m_tapcharset[38/*38*/].ch = '&';
            m_tapcharset[38/*38*/].asciicode = 38; // 26h,  $26
            m_tapcharset[39/*39*/].ch = '\'';
            m_tapcharset[39/*39*/].asciicode = 39; // 27h,  $27
            m_tapcharset[40/*40*/].ch = '(';
            m_tapcharset[40/*40*/].asciicode = 40; // 28h,  $28
            m_tapcharset[41/*41*/].ch = ')';
            m_tapcharset[41/*41*/].asciicode = 41; // 29h,  $29
            m_tapcharset[42/*42*/].ch = '*';
            m_tapcharset[42/*42*/].asciicode = 42; // 2Ah,  $2A
            m_tapcharset[43/*43*/].ch = '+';
            m_tapcharset[43/*43*/].asciicode = 43; // 2Bh,  $2B
            m_tapcharset[44/*44*/].ch = ',';
            m_tapcharset[44/*44*/].asciicode = 44; // 2Ch,  $2C
            m_tapcharset[45/*45*/].ch = '-';
            m_tapcharset[45/*45*/].asciicode = 45; // 2Dh,  $2D
            m_tapcharset[46/*46*/].ch = '.';
            m_tapcharset[46/*46*/].asciicode = 46; // 2Eh,  $2E
            m_tapcharset[47/*47*/].ch = '/';
            m_tapcharset[47/*47*/].asciicode = 47; // 2Fh,  $2F
            m_tapcharset[48/*48*/].ch = '0';
            m_tapcharset[48/*48*/].asciicode = 48; // 30h,  $30
            m_tapcharset[49/*49*/].ch = '1';
            m_tapcharset[49/*49*/].asciicode = 49; // 31h,  $31
            m_tapcharset[50/*50*/].ch = '2';
            m_tapcharset[50/*50*/].asciicode = 50; // 32h,  $32
            m_tapcharset[51/*51*/].ch = '3';
            m_tapcharset[51/*51*/].asciicode = 51; // 33h,  $33
            m_tapcharset[52/*52*/].ch = '4';
            m_tapcharset[52/*52*/].asciicode = 52; // 34h,  $34
            m_tapcharset[53/*53*/].ch = '5';
            m_tapcharset[53/*53*/].asciicode = 53; // 35h,  $35
            m_tapcharset[54/*54*/].ch = '6';
            m_tapcharset[54/*54*/].asciicode = 54; // 36h,  $36
            m_tapcharset[55/*55*/].ch = '7';
            m_tapcharset[55/*55*/].asciicode = 55; // 37h,  $37
            m_tapcharset[56/*56*/].ch = '8';
            m_tapcharset[56/*56*/].asciicode = 56; // 38h,  $38
            m_tapcharset[57/*57*/].ch = '9';
            m_tapcharset[57/*57*/].asciicode = 57; // 39h,  $39
            m_tapcharset[58/*58*/].ch = ':';
            m_tapcharset[58/*58*/].asciicode = 58; // 3Ah,  $3A
            m_tapcharset[59/*59*/].ch = ';';
            m_tapcharset[59/*59*/].asciicode = 59; // 3Bh,  $3B
            m_tapcharset[60/*60*/].ch = '<';
            m_tapcharset[60/*60*/].asciicode = 60; // 3Ch,  $3C
            m_tapcharset[61/*61*/].ch = '=';
            m_tapcharset[61/*61*/].asciicode = 61; // 3Dh,  $3D
            m_tapcharset[62/*62*/].ch = '>';
            m_tapcharset[62/*62*/].asciicode = 62; // 3Eh,  $3E
            m_tapcharset[63/*63*/].ch = '?';
            m_tapcharset[63/*63*/].asciicode = 63; // 3Fh,  $3F
            m_tapcharset[64/*64*/].ch = '@';
            m_tapcharset[64/*64*/].asciicode = 64; // 40h,  $40
            m_tapcharset[65/*65*/].ch = 'A';
            m_tapcharset[65/*65*/].asciicode = 65; // 41h,  $41
            m_tapcharset[66/*66*/].ch = 'B';
            m_tapcharset[66/*66*/].asciicode = 66; // 42h,  $42
            m_tapcharset[67/*67*/].ch = 'C';
            m_tapcharset[67/*67*/].asciicode = 67; // 43h,  $43
            m_tapcharset[68/*68*/].ch = 'D';
            m_tapcharset[68/*68*/].asciicode = 68; // 44h,  $44
            m_tapcharset[69/*69*/].ch = 'E';
            m_tapcharset[69/*69*/].asciicode = 69; // 45h,  $45
            m_tapcharset[70/*70*/].ch = 'F';
            m_tapcharset[70/*70*/].asciicode = 70; // 46h,  $46
            m_tapcharset[71/*71*/].ch = 'G';
            m_tapcharset[71/*71*/].asciicode = 71; // 47h,  $47
            m_tapcharset[72/*72*/].ch = 'H';
            m_tapcharset[72/*72*/].asciicode = 72; // 48h,  $48
            m_tapcharset[73/*73*/].ch = 'I';
            m_tapcharset[73/*73*/].asciicode = 73; // 49h,  $49
            m_tapcharset[74/*74*/].ch = 'J';
            m_tapcharset[74/*74*/].asciicode = 74; // 4Ah,  $4A
            m_tapcharset[75/*75*/].ch = 'K';
            m_tapcharset[75/*75*/].asciicode = 75; // 4Bh,  $4B
            m_tapcharset[76/*76*/].ch = 'L';
            m_tapcharset[76/*76*/].asciicode = 76; // 4Ch,  $4C
            m_tapcharset[77/*77*/].ch = 'M';
            m_tapcharset[77/*77*/].asciicode = 77; // 4Dh,  $4D
            m_tapcharset[78/*78*/].ch = 'N';
            m_tapcharset[78/*78*/].asciicode = 78; // 4Eh,  $4E
            m_tapcharset[79/*79*/].ch = 'O';
            m_tapcharset[79/*79*/].asciicode = 79; // 4Fh,  $4F
            m_tapcharset[80/*80*/].ch = 'P';
            m_tapcharset[80/*80*/].asciicode = 80; // 50h,  $50
            m_tapcharset[81/*81*/].ch = 'Q';
            m_tapcharset[81/*81*/].asciicode = 81; // 51h,  $51
            m_tapcharset[82/*82*/].ch = 'R';
            m_tapcharset[82/*82*/].asciicode = 82; // 52h,  $52
            m_tapcharset[83/*83*/].ch = 'S';
            m_tapcharset[83/*83*/].asciicode = 83; // 53h,  $53
            m_tapcharset[84/*84*/].ch = 'T';
            m_tapcharset[84/*84*/].asciicode = 84; // 54h,  $54
            m_tapcharset[85/*85*/].ch = 'U';
            m_tapcharset[85/*85*/].asciicode = 85; // 55h,  $55
            m_tapcharset[86/*86*/].ch = 'V';
            m_tapcharset[86/*86*/].asciicode = 86; // 56h,  $56
            m_tapcharset[87/*87*/].ch = 'W';
            m_tapcharset[87/*87*/].asciicode = 87; // 57h,  $57
            m_tapcharset[88/*88*/].ch = 'X';
            m_tapcharset[88/*88*/].asciicode = 88; // 58h,  $58
            m_tapcharset[89/*89*/].ch = 'Y';
            m_tapcharset[89/*89*/].asciicode = 89; // 59h,  $59
            m_tapcharset[90/*90*/].ch = 'Z';
            m_tapcharset[90/*90*/].asciicode = 90; // 5Ah,  $5A
            // Slots 91 to 96 and 123 to 127 hold accented letters and symbols instead of '[',
            // '\\', ']', '^', '_', '`', '{', '|', '}', '~' and DEL. Those punctuation characters
            // therefore never match an entry and are left as they are.
            m_tapcharset[91/*91*/].ch = 'Ä';
            m_tapcharset[91/*91*/].asciicode = 91; // 5Bh,  $5B
            m_tapcharset[92/*92*/].ch = 'Ö';
            m_tapcharset[92/*92*/].asciicode = 92; // 5Ch,  $5C
            m_tapcharset[93/*93*/].ch = 'Ñ';
            m_tapcharset[93/*93*/].asciicode = 93; // 5Dh,  $5D
            m_tapcharset[94/*94*/].ch = 'Ü';
            m_tapcharset[94/*94*/].asciicode = 94; // 5Eh,  $5E
            m_tapcharset[95/*95*/].ch = '§';
            m_tapcharset[95/*95*/].asciicode = 95; // 5Fh,  $5F
            m_tapcharset[96/*96*/].ch = '¿';
            m_tapcharset[96/*96*/].asciicode = 96; // 60h,  $60
            m_tapcharset[97/*97*/].ch = 'a';
            m_tapcharset[97/*97*/].asciicode = 97; // 61h,  $61
            m_tapcharset[98/*98*/].ch = 'b';
            m_tapcharset[98/*98*/].asciicode = 98; // 62h,  $62
            m_tapcharset[99/*99*/].ch = 'c';
            m_tapcharset[99/*99*/].asciicode = 99; // 63h,  $63
            m_tapcharset[100/*100*/].ch = 'd';
            m_tapcharset[100/*100*/].asciicode = 100; // 64h,  $64
            m_tapcharset[101/*101*/].ch = 'e';
            m_tapcharset[101/*101*/].asciicode = 101; // 65h,  $65
            m_tapcharset[102/*102*/].ch = 'f';
            m_tapcharset[102/*102*/].asciicode = 102; // 66h,  $66
            m_tapcharset[103/*103*/].ch = 'g';
            m_tapcharset[103/*103*/].asciicode = 103; // 67h,  $67
            m_tapcharset[104/*104*/].ch = 'h';
            m_tapcharset[104/*104*/].asciicode = 104; // 68h,  $68
            m_tapcharset[105/*105*/].ch = 'i';
            m_tapcharset[105/*105*/].asciicode = 105; // 69h,  $69
            m_tapcharset[106/*106*/].ch = 'j';
            m_tapcharset[106/*106*/].asciicode = 106; // 6Ah,  $6A
            m_tapcharset[107/*107*/].ch = 'k';
            m_tapcharset[107/*107*/].asciicode = 107; // 6Bh,  $6B
            m_tapcharset[108/*108*/].ch = 'l';
            m_tapcharset[108/*108*/].asciicode = 108; // 6Ch,  $6C
            m_tapcharset[109/*109*/].ch = 'm';
            m_tapcharset[109/*109*/].asciicode = 109; // 6Dh,  $6D
            m_tapcharset[110/*110*/].ch = 'n';
            m_tapcharset[110/*110*/].asciicode = 110; // 6Eh,  $6E
            m_tapcharset[111/*111*/].ch = 'o';
            m_tapcharset[111/*111*/].asciicode = 111; // 6Fh,  $6F
            m_tapcharset[112/*112*/].ch = 'p';
            m_tapcharset[112/*112*/].asciicode = 112; // 70h,  $70
            m_tapcharset[113/*113*/].ch = 'q';
            m_tapcharset[113/*113*/].asciicode = 113; // 71h,  $71
            m_tapcharset[114/*114*/].ch = 'r';
            m_tapcharset[114/*114*/].asciicode = 114; // 72h,  $72
            m_tapcharset[115/*115*/].ch = 's';
            m_tapcharset[115/*115*/].asciicode = 115; // 73h,  $73
            m_tapcharset[116/*116*/].ch = 't';
            m_tapcharset[116/*116*/].asciicode = 116; // 74h,  $74
            m_tapcharset[117/*117*/].ch = 'u';
            m_tapcharset[117/*117*/].asciicode = 117; // 75h,  $75
            m_tapcharset[118/*118*/].ch = 'v';
            m_tapcharset[118/*118*/].asciicode = 118; // 76h,  $76
            m_tapcharset[119/*119*/].ch = 'w';
            m_tapcharset[119/*119*/].asciicode = 119; // 77h,  $77
            m_tapcharset[120/*120*/].ch = 'x';
            m_tapcharset[120/*120*/].asciicode = 120; // 78h,  $78
            m_tapcharset[121/*121*/].ch = 'y';
            m_tapcharset[121/*121*/].asciicode = 121; // 79h,  $79
            m_tapcharset[122/*122*/].ch = 'z';
            m_tapcharset[122/*122*/].asciicode = 122; // 7Ah,  $7A
            m_tapcharset[123/*123*/].ch = 'ä';
            m_tapcharset[123/*123*/].asciicode = 123; // 7Bh,  $7B
            m_tapcharset[124/*124*/].ch = 'ö';
            m_tapcharset[124/*124*/].asciicode = 124; // 7Ch,  $7C
            m_tapcharset[125/*125*/].ch = 'ñ';
            m_tapcharset[125/*125*/].asciicode = 125; // 7Dh,  $7D
            m_tapcharset[126/*126*/].ch = 'ü';
            m_tapcharset[126/*126*/].asciicode = 126; // 7Eh,  $7E
            m_tapcharset[127/*127*/].ch = 'à';
            m_tapcharset[127/*127*/].asciicode = 127; // 7Fh,  $7F
        
        }
        
        /// <summary>
        /// Copies the input to a char array. For each position it scans the table from index 0 and
        /// replaces the character with the code of the first entry whose ch matches; a character
        /// with no entry is kept. Example: "Öl\n" becomes the chars 92, 108 and 32. The input
        /// string itself is not changed, and a new string is returned. Empty input gives an empty
        /// string, and a null argument throws from ToCharArray. Each character costs up to 128
        /// comparisons.
        /// </summary>
        public string ConvertMessage(string asciimsg) {
            char[] buffer = asciimsg.ToCharArray();
            int i = 0;
            for (int j = buffer.Length; (i < j); i = (i + 1)) {
                char ch = buffer[i];
                for (int f = 0; f < ASCIICHARS; ++f) {
                    // The break stops at the first match. The table holds each character only
                    // once, so the order of entries does not change the result.
                    if (ch == m_tapcharset[f].ch) {
                        // The int code is cast straight to char, so the output holds the raw code
                        // as a UTF-16 unit. Every code in the table is below 128.
                        buffer[i] = ((char)(m_tapcharset[f].asciicode));
                        break;
                    }
                }
            }
            return new string(buffer);
        }

        /// <summary>
        /// One table entry: ch is the character searched for in the input, and asciicode is the
        /// value written in its place. Because this is a struct, a new array starts with every
        /// entry set to '\0' and 0 until InitTapCharSet overwrites it in place.
        /// </summary>
        public struct alphacharset {
            public char ch;
            public int asciicode;
        }
    }
    
    /// <summary>
    /// Named integer codes grouped by prefix. STATUS_ holds delivery states 0 to 5, PROTOCOL_ holds
    /// result codes, OPTION_ and MESSAGE_MANAGE_ hold flags, CHARSET_ holds selectors, Protocol_
    /// holds session steps and ascii_ holds control-character values.
    /// </summary>
    public class Constants {
        
        public const int STATUS_NOTYETSEND = 0;
        
        public const int STATUS_DELIVERYSUCCESSFUL = 1;
        
        public const int STATUS_DELIVERYUNSUCCESSFUL = 2;
        
        public const int STATUS_DELIVERYCONFIRMED = 3;
        
        public const int STATUS_PROCESSING = 4;
        
        public const int STATUS_DELIVERYBUFFERED = 5;
        
        /// <summary>
        /// The first block of result codes runs from 0 to 30 without gaps. The second block starts
        /// at 40, and no constant here uses 31 to 39.
        /// </summary>
        public const int PROTOCOL_NOANSWERFROMTERMINAL = 0;
        
        public const int PROTOCOL_LOGONNOTACCEPTED = 1;
        
        public const int PROTOCOL_MESSAGEREJECTED = 2;
        
        public const int PROTOCOL_CHECKSUMERROR = 3;
        
        public const int PROTOCOL_SYNTAXERROR = 4;
        
        public const int PROTOCOL_OPERATIONNOTALLOWED = 5;
        
        public const int PROTOCOL_RECEIVERNOTVALID = 6;
        
        public const int PROTOCOL_INVALIDMESSAGETYPE = 7;
        
        public const int PROTOCOL_UNKNOWNERROR = 8;
        
        public const int PROTOCOL_NOGUARANTEE = 9;
        
        public const int PROTOCOL_RZUNKNOWN = 10;
        
        public const int PROTOCOL_NUMBERUNKNOWN = 11;
        
        public const int PROTOCOL_NUMBERLOCKED = 12;
        
        public const int PROTOCOL_NUMBERINCOMPLETE = 13;
        
        public const int PROTOCOL_NONUMBER = 14;
        
        public const int PROTOCOL_NOTPOSSIBLE = 15;
        
        public const int PROTOCOL_DEVICEERROR = 16;
        
        public const int PROTOCOL_NOMESSAGE = 17;
        
        public const int PROTOCOL_OPERATIONABORTED = 18;
        
        public const int PROTOCOL_CHARSREPLACED = 19;
        
        public const int PROTOCOL_MESSAGETOOLONG = 20;
        
        public const int PROTOCOL_TIMEOUT = 21;
        
        public const int PROTOCOL_RECEIVEROUTOFSERVICE = 22;
        
        public const int PROTOCOL_NOSERVICE = 23;
        
        public const int PROTOCOL_SMSNOTLONGERSTORED = 24;
        
        public const int PROTOCOL_SERVICENOTSUPPORTED = 25;
        
        public const int PROTOCOL_SMSCOVERLOADED = 26;
        
        public const int PROTOCOL_FAILEDDELIVERY = 27;
        
        public const int PROTOCOL_REMOTEMEMORYFULL = 28;
        
        public const int PROTOCOL_NOSMSRECEIVER = 29;
        
        public const int PROTOCOL_UNKNOWNSMSC = 30;
        
        /// <summary>
        /// The second block, 40 to 45, starts with PROTOCOL_NOERROR. The CMessage constructor sets
        /// m_nProtocolResult to 43, a value from this block.
        /// </summary>
        public const int PROTOCOL_NOERROR = 40;
        
        public const int PROTOCOL_LINEBUSY = 41;
        
        public const int PROTOCOL_NOPICKUP = 42;
        
        public const int PROTOCOL_NODIALING = 43;
        
        public const int PROTOCOL_USERTERMINATION = 44;
        
        public const int PROTOCOL_NODIALTONE = 45;
        
        /// <summary>
        /// The OPTION_MESSAGE_ values 1, 2 and 4 and the MESSAGE_MANAGE_ values 8 to 64 are
        /// distinct powers of two. Each occupies its own bit, so they can be combined with bitwise
        /// OR; for example 1 | 8 = 9. OPTION_MESSAGE_NONE, 0, has no bits set.
        /// </summary>
        public const int OPTION_MESSAGE_NONE = 0;
        
        public const int OPTION_MESSAGE_DEFERRED = 1;
        
        public const int OPTION_MESSAGE_NOTIFICATION = 2;
        
        public const int OPTION_MESSAGE_DIRECTDISPLAY = 4;
        
        public const int MESSAGE_MANAGE_STATUSQUERY = 8;
        
        public const int MESSAGE_MANAGE_DELETEINSMSC = 16;
        
        public const int MESSAGE_MANAGE_UPDATEINSMSC = 32;
        
        public const int MESSAGE_MANAGE_REPLACEINSMSC = 64;
        
        public const int CONFIG_MINIMUM = 3;
        
        /// <summary>
        /// Two plain selector values, 0 and 1, rather than bit flags.
        /// </summary>
        public const int CHARSET_STANDARD = 0;
        
        public const int CHARSET_GSM = 1;
        
        /// <summary>
        /// Protocol_ values number the steps of a session in ascending order from 0 to 8. They fit
        /// the long held by CInternalProtocol.ProtocolStatus.
        /// </summary>
        public const int Protocol_Started = 0;
        
        public const int Protocol_InitialCRSent = 1;
        
        public const int Protocol_IDDemandReceived = 2;
        
        public const int Protocol_PasswordSent = 3;
        
        public const int Protocol_LogonSuccessful = 4;
        
        public const int Protocol_PreparedForMessage = 5;
        
        public const int Protocol_MessageSent = 6;
        
        public const int Protocol_EndOfTransSent = 7;
        
        public const int Protocol_WaitingForNotification = 8;
        
        /// <summary>
        /// Standard ASCII control-character values stored as int. They must be cast to char before
        /// they go into a string; for example, (char)Constants.ascii_CR is '\r'.
        /// </summary>
        public const int ascii_STX = 2;
        
        public const int ascii_ETX = 3;
        
        public const int ascii_EOT = 4;
        
        public const int ascii_ACK = 6;
        
        public const int ascii_LF = 10;
        
        public const int ascii_CR = 13;
        
        public const int ascii_NAK = 21;
        
        public const int ascii_ETB = 23;
        
        public const int ascii_ESC = 27;
        
        public const int ascii_RS = 30;
        
        public const string UCP30NOTIFICATIONSTR = "ausgeliefert worden";
        
        public const string TAP_NONDELIVERYSTRING = "message has not been delivered yet";
        
        public const string TAP_DELIVERYSTRING = "message has been delivered";
    }
    
    /// <summary>
    /// Adds session state to CProtocol but implements neither abstract member, so a concrete
    /// subclass must still supply HandleData and Initialize. No constructor here sets these
    /// protected fields, so they start at their defaults: null for the strings, the message and the
    /// list, and 0 for the longs.
    /// </summary>
    public abstract class CInternalProtocol : CProtocol {
        
        protected string m_lpszPassword;
        
        protected long m_lProtocolStatus;
        
        protected long m_currentpos;
        
        protected long m_nextpos;
        
        protected CMessage m_pCurrentMessage;
        
        /// <summary>
        /// A non-generic ArrayList, so elements come out as object and must be cast back to their
        /// stored type before use.
        /// </summary>
        protected System.Collections.ArrayList m_pMessages;
        
        protected string m_lpszOpType;
        
        protected string m_lpszReturnValue;
        
        /// <summary>
        /// Plain read/write access to m_lProtocolStatus with no range check, so any long is
        /// accepted. It starts at 0, the value of Constants.Protocol_Started.
        /// </summary>
        public long ProtocolStatus {
            get {
                return this.m_lProtocolStatus;
            }
            set {
                this.m_lProtocolStatus = value;
            }
        }
    }
    
    /// <summary>
    /// Mutable record for one item: its text, target fields, id, password and the result of
    /// handling it. Its TASK_ values 0 to 2 and result values 0 to 5 are separate from Constants,
    /// and some share a number; TASK_SENDMESSAGE and SUCCESS are both 0.
    /// </summary>
    public class CMessage {
        
        public const int TASK_SENDMESSAGE = 0;
        
        public const int TASK_STATUSREQUEST = 1;
        
        public const int TASK_DELETEINSMSC = 2;
        
        public const int SUCCESS = 0;
        
        public const int MESSAGE_TOOLONG = 1;
        
        public const int MESSAGE_WRONGCHARACTER = 2;
        
        public const int MESSAGE_EMPTY = 3;
        
        public const int MESSAGE_TOOLONGDEMO = 4;
        
        public const int MESSAGE_NOTHINGREQUIRED = 5;
        
        public string message;
        
        public string pagerid;
        
        public string pagerprefix;
        
        public string countrycode;
        
        public string messageid;
        
        public string lpszPassword;
        
        public int m_nProtocolResult;
        
        public string m_strProtocolResult;
        
        public int status;
        
        public int option;
        
        /// <summary>
        /// Sets every string field to empty rather than null, so readers can take Length or
        /// concatenate without null checks. messageid starts as twelve '0' characters, and option
        /// starts at 0, which equals Constants.OPTION_MESSAGE_NONE.
        /// </summary>
        public CMessage() {
            this.message = "";
            this.pagerid = "";
            this.pagerprefix = "";
            this.countrycode = "";
            this.lpszPassword = "";
            this.messageid = "000000000000";
            // Until something overwrites it, the message reports this code rather than
            // PROTOCOL_NOERROR (40).
            this.m_nProtocolResult = 43; // PROTOCOL_NODIALING
            this.m_strProtocolResult = "";
            // The value 0 is also Constants.STATUS_NOTYETSEND, so this starting value reads as
            // either one, depending on which set of codes is applied.
            this.status = 0; // SUCCESS
            this.option = 0;
        }
    }

    /// <summary>
    /// Base for protocol handlers. HandleData takes received text and returns a string, and
    /// Initialize takes the list of messages to work on. The public fields describe the service and
    /// what it supports.
    /// </summary>
    public abstract class CProtocol {

        public bool m_bWaitingForMessages;
        /// <summary>
        /// Contains the time, when the last message was found
        /// </summary>
        public System.DateTime m_LastMessageFound;

        public string m_service;

        public string m_copyright;

        public string m_version;

        public string m_code;

        public int m_apilevel;

        /// <summary>
        /// Capability flags. All of them are false after construction until something sets them.
        /// </summary>
        public bool m_groupsupport;

        public bool m_deletesupport;

        public bool m_statusrequest;

        public bool m_SMSCdeferred;

        public bool m_IsFullVersion;
        
        /// <summary>
        /// Each concrete handler decides what to return for a given received string. The base class
        /// sets no rule for null or empty input.
        /// </summary>
        public abstract string HandleData(string pszReceived);
        
        /// <summary>
        /// Receives an untyped ArrayList of messages, so no element type is enforced at compile
        /// time.
        /// </summary>
        public abstract void Initialize(System.Collections.ArrayList Messages);

        /// <summary>
        /// Stamps m_LastMessageFound with UtcNow, so any elapsed-time comparison against it must
        /// also use UTC. The remaining fields get empty strings, false and an API level of 1.
        /// </summary>
        public CProtocol() {
            this.m_LastMessageFound = System.DateTime.UtcNow;
            this.m_bWaitingForMessages = false;
            this.m_service = "";
            this.m_copyright = "";
            this.m_version = "";
            this.m_code = "";
            this.m_apilevel = 1;
            this.m_groupsupport = false;
            this.m_deletesupport = false;
            this.m_statusrequest = false;
            this.m_SMSCdeferred = false;
            this.m_IsFullVersion = false;
        }
    }
}
