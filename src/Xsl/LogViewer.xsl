<?xml version="1.0" encoding="utf-8"?>
<!-- The scan-log viewer (ucQuarantine: view a log, save the checked logs as one report): turns the
     report GenerateFinalLogXML writes (LastScanReport, one FullScanLog per log) into a page. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8"/>
  <xsl:template match="/LastScanReport">
    <html>
      <head><title><xsl:value-of select="ProductAttribution/ProductName"/></title></head>
      <body>
        <h1><xsl:value-of select="ProductAttribution/ProductName"/></h1>
        <xsl:for-each select="FullScanLog">
          <h2><xsl:value-of select="@LogDate"/></h2>
          <p>Database version <xsl:value-of select="@DBVersion"/>, time taken <xsl:value-of select="@TimeTaken"/>, items found <xsl:value-of select="count(.//cFoundItems)"/></p>
          <table border="1">
            <tr><th>Spyware</th><th>Threat level</th><th>Location</th><th>Action</th></tr>
            <xsl:for-each select=".//cFoundItems">
              <tr>
                <td><xsl:value-of select="SpywareName"/></td>
                <td><xsl:value-of select="ThreatLevel"/></td>
                <td><xsl:value-of select="DisplayValue"/></td>
                <td><xsl:value-of select="ActionPerformed"/></td>
              </tr>
            </xsl:for-each>
          </table>
        </xsl:for-each>
        <p><xsl:value-of select="ProductAttribution/Copyright"/></p>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
