/*
 * Stand-in for the game's native licence library towme.dll (built as libtowme.so and mapped by
 * the dllmap in EditorLib.dll.config). It knows no serial number and issues no entity code: the
 * code buffer is left as the caller passed it, so every entity carrying a DLC GUID stays locked.
 */

__attribute__((visibility("default")))
void CS_Get_Entity_Code(const int *data, int *code)
{
	(void)data;
	(void)code;
}

__attribute__((visibility("default")))
void CS_Set_Serial_Number(const char *serial)
{
	(void)serial;
}
