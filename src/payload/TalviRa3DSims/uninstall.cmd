@echo off
rem Removes what install.cmd added. The installed folder, which this script runs from, goes once it ends.
del "%USERPROFILE%\Desktop\TalviRa 3D Sims.lnk"
del "%APPDATA%\Microsoft\Windows\Start Menu\Programs\TalviRa 3D Sims.lnk"
reg delete "HKCU\Software\Microsoft\Windows\CurrentVersion\Uninstall\TalviRa3DSims" /f >nul
start "" /b cmd /c rd /s /q "%~dp0"
