/*
 * Byte-backed command codes: START_UPDATE to WRITE_SHORT_ADDRESS run 0 to 7, then WHO_IS is fixed
 * at 0x64.
 */
namespace System.IO.DaliCommand
{
	public enum FastDaliCmd:byte
	{
		
		START_UPDATE,       //, 启动快速升级
		UPDATE_SUCCESS,     //, 升级成功
		WRITE_MEMORY,       //, 写入内存
		READ_MEMORY,        //, 读取内存，RC1-SBA与Bootloader版本
		GOTO_APPLICATION,
		QUERY_DEVICE_TYPE,  //, 读取应用版本，或读取Bootloader升级前版本（R1-SBA只存储了APP版本号）
		QUERY_HARDWARE_VERSION,  //, 读取硬件版本（RC1-SBA当前版本传参为0x01)
		WRITE_SHORT_ADDRESS,
		WHO_IS = 0x64,
		
		ANSWER = 0xFE,
		/// <summary>
		/// 0xFF is the largest byte value.
		/// </summary>
		MAX_CMD = 0xFF,
		
	}
}
