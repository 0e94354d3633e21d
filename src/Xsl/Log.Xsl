<?xml version="1.0" encoding="utf-8"?>
<!-- The scan report's style sheet: the results screen's export (ucResultScreen.LoadExportLog) runs
     the report of CUtils.GenerateFinalLogXML through it into the page the user saves. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8"/>
  <xsl:template match="/LastScanReport">
    <html>
      <head><title><xsl:value-of select="ProductAttribution/ProductName"/></title></head>
      <body>
        <h1><xsl:value-of select="ProductAttribution/ProductName"/></h1>
        <table>
          <xsl:for-each select="LastScanLogDetails/*">
            <tr><th><xsl:value-of select="name()"/></th><td><xsl:value-of select="."/></td></tr>
          </xsl:for-each>
        </table>
        <xsl:for-each select="FullScanLog">
          <h2><xsl:value-of select="@LogDate"/></h2>
          <table>
            <tr><th>Name</th><th>Category</th><th>Threat level</th><th>Location</th><th>Action</th></tr>
            <xsl:for-each select=".//*[SpywareName]">
              <tr>
                <td><xsl:value-of select="SpywareName"/></td>
                <td><xsl:value-of select="Category"/></td>
                <td><xsl:value-of select="ThreatLevel"/></td>
                <td><xsl:value-of select="Value_1"/></td>
                <td><xsl:value-of select="ActionPerformed"/></td>
              </tr>
            </xsl:for-each>
          </table>
        </xsl:for-each>
        <p><xsl:value-of select="ProductAttribution/Company"/> <xsl:value-of select="ProductAttribution/Copyright"/></p>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
